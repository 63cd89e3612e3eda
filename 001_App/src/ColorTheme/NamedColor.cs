using Selection;
using Strings2;
using System.Drawing;
using System.Reflection;

namespace ColorTheme
{
    /// <summary>
    /// Identity is the name; the colour value takes no part in Equals or the hash.
    /// </summary>
    public class NamedColor : SelectableItem
    {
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

        public void SetColor(Color a)
        {
            color = a;
        }

        /// <summary>
        /// Hashes only the name plus a fixed type prefix, consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return (MethodBase.GetCurrentMethod().DeclaringType.FullName + StringTable.GetString(6594) + Name).GetHashCode();
        }

        public override bool Equals(object a)
        {
            NamedColor b = a as NamedColor;
            return b != null && b.Name == Name;
        }

        /// <summary>
        /// Same reference or both null gives true, one null gives false; otherwise only R, G and B
        /// are compared, so alpha is ignored.
        /// </summary>
        public static bool ColorEquals(NamedColor a, NamedColor b)
        {
            bool o = (object)a == (object)b || a == null && b == null;
            if (o) return o;
            if (a != null && b != null)
            {
                o = a.GetColor().R == b.GetColor().R && a.GetColor().G == b.GetColor().G && a.GetColor().B == b.GetColor().B;
            }
            return o;
        }
    }
}
