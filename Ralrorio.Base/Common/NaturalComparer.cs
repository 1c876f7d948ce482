/*
 * Sorts objects by the text of one named property. The text is split into digit and non-digit runs
 * and compared run by run, so digit runs compare by value ("file2" before "file10") and other runs
 * by current-culture order. With RomanNumbers set, a run made only of Roman letters also counts as
 * a number. Descending order flips the sign of the result.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 自然排序的选项
    /// </summary>
    [Flags]
    public enum NaturalComparerOptions
    {
        /// <summary>
        /// 罗马数字（I、V、X、L、C、D、M 组成的词）按数值比较
        /// </summary>
        RomanNumbers = 1
    }

    /// <summary>
    /// 按对象某属性的文字作自然排序：文字中的数字串按数值比较，其余按字符比较
    /// </summary>
    public class NaturalComparer : IComparer
    {
        /// <summary>
        /// Each match is a maximal run of digits or of non-digits, so "Item10b" yields Item, 10, b,
        /// and empty text yields no tokens.
        /// </summary>
        private static readonly Regex Tokens = new Regex(@"\d+|[^\d]+");
        private static readonly Regex Roman = new Regex("^[IVXLCDM]+$", RegexOptions.IgnoreCase);

        private readonly string _propertyName;
        private readonly ListSortDirection _direction;
        private readonly NaturalComparerOptions _options;

        public NaturalComparer(string propertyName, ListSortDirection direction, NaturalComparerOptions options)
        {
            _propertyName = propertyName;
            _direction = direction;
            _options = options;
        }

        public int Compare(object x, object y)
        {
            int result = CompareText(ValueOf(x), ValueOf(y));
            return _direction == ListSortDirection.Ascending ? result : -result;
        }

        private string ValueOf(object item)
        {
            var property = item == null ? null : item.GetType().GetProperty(_propertyName);
            var value = property == null ? null : property.GetValue(item, null);
            // A null item, a missing property or a null value all become empty text. Empty text
            // has no tokens, so it sorts before any non-empty text in ascending order.
            return value == null ? string.Empty : value.ToString();
        }

        private int CompareText(string a, string b)
        {
            var ta = Tokens.Matches(a);
            var tb = Tokens.Matches(b);
            for (int i = 0; i < ta.Count && i < tb.Count; i++)
            {
                int result = CompareToken(ta[i].Value, tb[i].Value);
                if (result != 0)
                {
                    return result;
                }
            }
            // When all shared tokens are equal, the text with fewer tokens sorts first: "a1" (a,
            // 1) comes before "a1b" (a, 1, b).
            return ta.Count.CompareTo(tb.Count);
        }

        private int CompareToken(string a, string b)
        {
            long na, nb;
            // The comparison is numeric only when both tokens convert. "10" against "abc" falls
            // back to text, and so does a digit run too large for long.
            if (TryNumber(a, out na) && TryNumber(b, out nb))
            {
                return na.CompareTo(nb);
            }
            return string.Compare(a, b, StringComparison.CurrentCulture);
        }

        private bool TryNumber(string token, out long number)
        {
            if (long.TryParse(token, out number))
            {
                return true;
            }
            if ((_options & NaturalComparerOptions.RomanNumbers) != 0 && Roman.IsMatch(token))
            {
                number = RomanValue(token.ToUpperInvariant());
                return true;
            }
            return false;
        }

        /// <summary>
        /// 罗马数字的值：小数字在大数字前时相减，如 IV 为 4
        /// </summary>
        private static long RomanValue(string roman)
        {
            const string letters = "IVXLCDM";
            int[] values = { 1, 5, 10, 50, 100, 500, 1000 };
            long total = 0;
            for (int i = 0; i < roman.Length; i++)
            {
                int value = values[letters.IndexOf(roman[i])];
                int next = i + 1 < roman.Length ? values[letters.IndexOf(roman[i + 1])] : 0;
                total += value < next ? -value : value;
            }
            return total;
        }
    }
}
