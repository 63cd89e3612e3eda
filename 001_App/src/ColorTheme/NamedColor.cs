/*
 * Pairs a name with a System.Drawing color for selection lists. Identity (Equals and GetHashCode)
 * depends on the name alone, while the static ColorEquals helper compares only the red, green and
 * blue channels.
 */
using Selection;
using Strings2;
using System.Drawing;
using System.Reflection;

namespace ColorTheme
{
    public class NamedColor : SelectableItem
    {
        /// <summary>
        /// New instances start as white until SetColor is called, while Name stays null until
        /// assigned.
        /// </summary>
        public NamedColor()
        {
            color = Color.White;
        }

        private string name;

        private Color color;

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public Color GetColor()
        {
            return color;
        }

        public void SetColor(Color value)
        {
            color = value;
        }

        /// <summary>
        /// The hash combines the declaring type's full name, a table string and Name. Equals also
        /// looks only at Name, so equal objects produce equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return (MethodBase.GetCurrentMethod().DeclaringType.FullName + StringTable.GetString(6594) + Name).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            NamedColor other = obj as NamedColor;
            return other != null && other.Name == Name;
        }

        public static bool ColorEquals(NamedColor a, NamedColor b)
        {
            // The same reference, or both null, counts as equal. A single null falls through and
            // leaves the result false.
            bool equal = (object)a == (object)b || a == null && b == null;
            if (equal) return equal;
            if (a != null && b != null)
            {
                // Alpha is ignored, so colors that differ only in transparency compare equal.
                equal = a.GetColor().R == b.GetColor().R && a.GetColor().G == b.GetColor().G && a.GetColor().B == b.GetColor().B;
            }
            return equal;
        }
    }
}
