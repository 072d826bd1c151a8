using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Outlook2010TaskButton
{
    [ValueConversion(typeof(string), typeof(string))]
    public class BrightnessValueConverter : IValueConverter
    {
        /// <summary>
        /// Value must be a SolidColorBrush or the cast throws. Parameter is read with the
        /// invariant culture, as XAML writes it. For example, "0.8" gives 80% of the original
        /// brightness; brightness above 100% is clamped. A new brush is returned and the input
        /// brush is left unchanged.
        /// </summary>
        public object Convert(object value, Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
        {
            //value can't be null
            if (value == null)
                throw new ArgumentNullException("value");

            //parameter can't be null
            if (parameter == null)
                throw new ArgumentNullException("parameter");

            //cast value to a dedicated brush type
            SolidColorBrush brush = (SolidColorBrush)value;

            //get the rgb value from brush
            Color rgbColor = brush.Color;

            //construct a HSB color from it
            HsbColor hsbColor = RgbToHsb(rgbColor);

            //cast parameter to a double value
            double percentage = System.Convert.ToDouble(parameter, System.Globalization.CultureInfo.InvariantCulture);

            //change brightness
            hsbColor.B = Math.Min(hsbColor.B * percentage, 1);

            //convert back to RGB
            Color newRgbColor = HsbToRgb(hsbColor);

            //create new brush and return it
            SolidColorBrush newBrush = new SolidColorBrush();
            newBrush.Color = newRgbColor;

            return newBrush;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A, S and B are kept in 0..1, and H is in degrees from 0 up to 360.
        /// </summary>
        struct HsbColor
        {
            public double A;
            public double H;
            public double S;
            public double B;
        }

        static HsbColor RgbToHsb(Color rgbColor)
        {
            HsbColor hsbColor = new HsbColor();

            int nbrR = rgbColor.R;
            int nbrG = rgbColor.G;
            int nbrB = rgbColor.B;
            int alpha = rgbColor.A;

            double min = Math.Min(Math.Min(nbrR, nbrG), nbrB);
            double max = Math.Max(Math.Max(nbrR, nbrG), nbrB);
            double delta = max - min;

            // With max at zero, S = delta / max would divide by zero, so black gets hue and
            // saturation fixed at 0.
            if (max == 0)
            {
                hsbColor.H = 0;
                hsbColor.S = 0;
                hsbColor.B = 0;
                hsbColor.A = alpha / 255.0;

                return hsbColor;
            }

            hsbColor.A = alpha / 255.0;

            // For a grey, delta is 0 and this division yields NaN. That is harmless because S
            // becomes 0 and HsbToRgb then ignores H.
            if (nbrR == max) hsbColor.H = (nbrG - nbrB) / delta; // between yellow & magenta
            else if (nbrG == max) hsbColor.H = 2 + (nbrB - nbrR) / delta; // between cyan & yellow
            else if (nbrB == max) hsbColor.H = 4 + (nbrR - nbrG) / delta; // between magenta & cyan 

            // Sector offset becomes degrees. For example, R=255, G=0, B=128 gives -128/255*60 ≈
            // -30.1, which is wrapped to 329.9.
            hsbColor.H = hsbColor.H * 60;

            if (hsbColor.H < 0)
                hsbColor.H = hsbColor.H + 360;

            hsbColor.S = delta / max;
            hsbColor.B = max / 255.0;

            return hsbColor;
        }

        static Color HsbToRgb(HsbColor hsbColor)
        {
            Color rgbColor = new Color();

            // Zero saturation is a grey: all three channels take the brightness and hue is not
            // used.
            if (hsbColor.S == 0)
            {
                rgbColor.A = (byte)(hsbColor.A * 255);
                rgbColor.R = (byte)(hsbColor.B * 255);
                rgbColor.G = (byte)(hsbColor.B * 255);
                rgbColor.B = (byte)(hsbColor.B * 255);

                return rgbColor;
            }

            double fMax;
            double fMid;
            double fMin;

            // h is the sector position 0..6, i is the sector index and f is the fraction within
            // the sector. A hue of 360 is treated as 0.
            double h = (hsbColor.H == 360) ? 0 : (hsbColor.H / 60);
            int i = (int)Math.Truncate(h);
            double f = h - i;

            fMax = (hsbColor.B);
            fMin = (hsbColor.B) * (1 - hsbColor.S);
            fMid = (hsbColor.B) * (1 - hsbColor.S * f);
            double fMidInv = (hsbColor.B) * (1 - hsbColor.S * (1 - f));

            switch (i)
            {
                case 0: //red is the dominant color
                    fMax = (hsbColor.B);
                    fMid = fMidInv;
                    break;

                case 1: //green is the dominant color
                    fMax = fMid;
                    fMid = (hsbColor.B);
                    break;

                case 2: //green is dominant
                    fMax = fMin;
                    fMid = (hsbColor.B);
                    fMin = fMidInv;
                    break;

                case 3: //blue is dominant
                    fMax = fMin;
                    fMin = (hsbColor.B);
                    break;

                case 4: //blue dominant
                    fMax = fMidInv;
                    fMid = fMin;
                    fMin = (hsbColor.B);
                    break;

                default: //red is dominant
                    fMax = (hsbColor.B);
                    fMid = fMin;
                    fMin = (hsbColor.B) * (1 - hsbColor.S * f);
                    break;
            }

            rgbColor.A = (byte)(hsbColor.A * 255.0);
            rgbColor.R = (byte)(fMax * 255.0);
            rgbColor.G = (byte)(fMid * 255.0);
            rgbColor.B = (byte)(fMin * 255.0);

            return rgbColor;
        }
    }
}
