/*
 * Shared materials for the points' spheres, and RemoveUnicode, which turns Vietnamese text into
 * plain letters for the log.
 */
using System.Globalization;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using HelixToolkit.Wpf;

namespace MvvmManipulatorDemo
{
    public static class Helper
    {
        public static Material greenMaterial = MaterialHelper.CreateMaterial(Colors.Green);
        public static Material insideMaterial = MaterialHelper.CreateMaterial(Colors.Gray);

        /// <summary>
        /// Drops the diacritics and turns đ into d and Đ into D; "Độ cao" becomes "Do cao".
        /// </summary>
        public static string RemoveUnicode(this string text)
        {
            var result = new StringBuilder();
            foreach (char c in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                {
                    result.Append(c);
                }
            }
            return result.ToString().Replace('đ', 'd').Replace('Đ', 'D');
        }
    }
}
