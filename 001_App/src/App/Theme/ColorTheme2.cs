/*
 * Keeps four list colors, alternating row backgrounds plus mouse-over and selected highlights, in
 * one process-wide instance for binding. The color setters raise no change events. Callers change
 * colors either by assigning the properties and then calling NotifyColorsChanged, or by passing
 * another theme to CopyColorsFrom, which does both.
 */
using System.Windows.Media;


namespace App.Theme {
    [Newtonsoft.Json.JsonObject]
    public class ColorTheme2 : Common2.ObservableObject {
        private static ColorTheme2 instance;

        public static ColorTheme2 Instance {
            get {
                // Created on first read. Assigning Instance swaps the object without any
                // notification, so holders of the earlier instance keep it, while CopyColorsFrom
                // changes the current one in place.
                return instance ?? (instance = new ColorTheme2());
            }
            set {
                instance = value;
            }
        }

        public void NotifyColorsChanged() {
            // Raises one event per color, four in all, whether or not any value changed.
            this.NotifyExpressionChanged<Color>(() => this.AlternationOddColor);
            this.NotifyExpressionChanged<Color>(() => this.AlternationEvenColor);
            this.NotifyExpressionChanged<Color>(() => this.MouseOverColor);
            this.NotifyExpressionChanged<Color>(() => this.MouseSelectedColor);
        }

        /// <summary>
        /// The colors go into this object, which then raises the change events.
        /// </summary>
        public void CopyColorsFrom(ColorTheme2 source) {
            // A null source throws here, before any color has changed.
            this.AlternationOddColor = source.AlternationOddColor;
            this.AlternationEvenColor = source.AlternationEvenColor;
            this.MouseOverColor = source.MouseOverColor;
            this.MouseSelectedColor = source.MouseSelectedColor;

            this.NotifyColorsChanged();
        }

        private Color alternationOddColor;

        private Color alternationEvenColor;

        private Color mouseSelectedColor;

        private Color mouseOverColor;

        public Color AlternationOddColor {
            get {
                return this.alternationOddColor;
            }
            set {
                this.alternationOddColor = value;
            }
        }

        public Color AlternationEvenColor {
            get {
                return this.alternationEvenColor;
            }
            set {
                this.alternationEvenColor = value;
            }
        }

        public Color MouseSelectedColor {
            get {
                return this.mouseSelectedColor;
            }
            set {
                this.mouseSelectedColor = value;
            }
        }

        public Color MouseOverColor {
            get {
                return this.mouseOverColor;
            }
            set {
                this.mouseOverColor = value;
            }
        }
    }
}
