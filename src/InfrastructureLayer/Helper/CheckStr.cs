using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace InfrastructureLayer.Helper
{
    public class CheckStr
    {
        // Persian (۰-۹) and Arabic (٠-٩) digits become Latin; thousands separators are dropped.
        public static string ConvertNumberToEn(string str)
        {
            var sb = new StringBuilder();
            foreach (char c in str.Trim())
            {
                if (c >= '۰' && c <= '۹')
                    sb.Append((char)('0' + c - '۰'));
                else if (c >= '٠' && c <= '٩')
                    sb.Append((char)('0' + c - '٠'));
                else if (c == '٫')
                    sb.Append('.');
                else if (c != ',' && c != '٬' && c != '،')
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public static bool IsNumeric(string str)
        {
            return !string.IsNullOrEmpty(str) && str.All(c => c >= '0' && c <= '9');
        }

        public static bool IsFloatOrIntOrDouble(string str)
        {
            return double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        // An Iranian mobile number: 09xxxxxxxxx, also written with +98 or 0098 in place of the 0.
        public static bool IsValidPhoneNumber(string phone)
        {
            return Regex.IsMatch(phone, @"^(\+98|0098|0)9\d{9}$");
        }

        // "1250000" gives "1,250,000".
        public static string ToSplitPrice(string price)
        {
            return double.TryParse(price, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
                ? value.ToString("#,0", CultureInfo.InvariantCulture) : price;
        }
    }
}
