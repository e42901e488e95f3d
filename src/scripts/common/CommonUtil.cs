using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Gives each letter the endIdx, iniIdx, midIdx or isoIdx column form based on its neighbours, then
/// reorders each line for left-to-right display.
/// </summary>
public sealed class Arabization
{
    private static readonly int[] arabicArray;
    private static readonly int arabicSearchStart;
    private const int endIdx = 1;
    private const int iniIdx = 2;
    private const int midIdx = 3;
    private const int isoIdx = 4;
    /// <summary>
    /// Each row holds the char that follows lamUnicode, then its replacements in the same column
    /// layout as lookupArray.
    /// </summary>
    private static readonly int[,] lamalefarray = new int[,]{ { 0x622, 0xFEF6, 0xFEF5, 0xFEF6, 0xFEF5 }, { 0x623, 0xFEF8, 0xFEF7, 0xFEF8, 0xFEF7 }, { 0x625, 0xFEFA, 0xFEF9, 0xFEFA, 0xFEF9 }, { 0x627, 0xFEFC, 0xFEFB, 0xFEFC, 0xFEFB } };
    private const int lamUnicode = 0x644;
    /// <summary>
    /// One row per code point, contiguous and ascending, so ch minus lookupArray[0,0] is the row
    /// index. Column 0 is the code point and columns 1 to 4 match endIdx to isoIdx. A 0 entry means
    /// the character is dropped.
    /// </summary>
    private static readonly int[,] lookupArray = new int[,]{ 
        { 0x621, 0xfe80, 0xfe80, 0xfe80, 0xfe80 }, { 0x622, 0xfe82, 0xfe81, 0xfe82, 0xfe81 }, { 0x623, 0xfe84, 0xfe83, 0xfe84, 0xfe83 }, { 0x624, 0xfe86, 0xfe85, 0xfe86, 0xfe85 }, 
        { 0x625, 0xfe88, 0xfe87, 0xfe88, 0xfe87 }, { 0x626, 0xfe8a, 0xfe8b, 0xfe8c, 0xfe89 }, { 0x627, 0xfe8e, 0xfe8d, 0xfe8e, 0xfe8d }, { 0x628, 0xfe90, 0xfe91, 0xfe92, 0xfe8f }, 
        { 0x629, 0xfe94, 0xfe93, 0xfe93, 0xfe93 }, { 0x62a, 0xfe96, 0xfe97, 0xfe98, 0xfe95 }, { 0x62b, 0xfe9a, 0xfe9b, 0xfe9c, 0xfe99 }, { 0x62c, 0xfe9e, 0xfe9f, 0xfea0, 0xfe9d }, 
        { 0x62d, 0xfea2, 0xfea3, 0xfea4, 0xfea1 }, { 0x62e, 0xfea6, 0xfea7, 0xfea8, 0xfea5 }, { 0x62f, 0xfeaa, 0xfea9, 0xfeaa, 0xfea9 }, { 0x630, 0xfeac, 0xfeab, 0xfeac, 0xfeab }, 
        { 0x631, 0xfeae, 0xfead, 0xfeae, 0xfead }, { 0x632, 0xfeb0, 0xfeaf, 0xfeb0, 0xfeaf }, { 0x633, 0xfeb2, 0xfeb3, 0xfeb4, 0xfeb1 }, { 0x634, 0xfeb6, 0xfeb7, 0xfeb8, 0xfeb5 }, 
        { 0x635, 0xfeba, 0xfebb, 0xfebc, 0xfeb9 }, { 0x636, 0xfebe, 0xfebf, 0xfec0, 0xfebd }, { 0x637, 0xfec2, 0xfec3, 0xfec4, 0xfec1 }, { 0x638, 0xfec6, 0xfec7, 0xfec8, 0xfec5 }, 
        { 0x639, 0xfeca, 0xfecb, 0xfecc, 0xfec9 }, { 0x63a, 0xfece, 0xfecf, 0xfed0, 0xfecd }, { 0x63b, 0, 0, 0, 0 }, { 0x63c, 0, 0, 0, 0 }, 
        { 0x63d, 0, 0, 0, 0 }, { 0x63e, 0, 0, 0, 0 }, { 0x63f, 0, 0, 0, 0 }, { 0x640, 0x640, 0x640, 0x640, 0x640 }, 
        { 0x641, 0xfed2, 0xfed3, 0xfed4, 0xfed1 }, { 0x642, 0xfed6, 0xfed7, 0xfed8, 0xfed5 }, { 0x643, 0xfeda, 0xfedb, 0xfedc, 0xfed9 }, { 0x644, 0xfede, 0xfedf, 0xfee0, 0xfedd }, 
        { 0x645, 0xfee2, 0xfee3, 0xfee4, 0xfee1 }, { 0x646, 0xfee6, 0xfee7, 0xfee8, 0xfee5 }, { 0x647, 0xfeea, 0xfeeb, 0xfeec, 0xfee9 }, { 0x648, 0xfeee, 0xfeed, 0xfeee, 0xfeed }, 
        { 0x649, 0xfef0, 0xfeef, 0xfef0, 0xfeef }, { 0x64a, 0xfef2, 0xfef3, 0xfef4, 0xfef1 }, { 0x64b, 0, 0, 0, 0 }, { 0x64c, 0, 0, 0, 0 }, 
        { 0x64d, 0, 0, 0, 0 }, { 0x64e, 0, 0, 0, 0 }, { 0x64f, 0, 0, 0, 0 }, { 0x650, 0, 0, 0, 0 }, 
        { 0x651, 0, 0, 0, 0 }, { 0x652, 0, 0, 0, 0 }
     };
    /// <summary>
    /// set1 and set2 must stay sorted ascending, because BinarySearch relies on it.
    /// </summary>
    private static readonly int[] set1 = new int[] { 
        0x626, 0x628, 0x62a, 0x62b, 0x62c, 0x62d, 0x62e, 0x633, 0x634, 0x635, 0x636, 0x637, 0x638, 0x639, 0x63a, 0x640, 
        0x641, 0x642, 0x643, 0x644, 0x645, 0x646, 0x647, 0x64a
     };
    private static readonly int[] set2 = new int[] { 0x622, 0x623, 0x624, 0x625, 0x627, 0x629, 0x62f, 0x630, 0x631, 0x632, 0x648, 0x649 };

    static Arabization()
    {
        // Flattens all 250 entries (50 rows by 5) into one sorted array for IsArabic. Zeros sort
        // first and are skipped through arabicSearchStart. At least one nonzero entry is required,
        // or the scan runs off the end.
        arabicArray = new int[lookupArray.Length];
        for (int i = 0; i < lookupArray.GetLength(0); i++)
        {
            for (int j = 0; j < lookupArray.GetLength(1); j++)
            {
                arabicArray[(i * lookupArray.GetLength(1)) + j] = lookupArray[i, j];
            }
        }
        QuickSort(arabicArray, 0, arabicArray.Length - 1);
        arabicSearchStart = 0;
        while (arabicArray[arabicSearchStart] == 0)
        {
            arabicSearchStart++;
        }
    }

    private Arabization()
    {
    }

    public static string Arabize(string input)
    {
        bool flag;
        bool flag2;
        StringBuilder builder = new StringBuilder(input);
        int num = 0;
        // i indexes builder and num indexes input. They drift apart whenever a character is
        // removed or two are merged.
        for (int i = 0; num < input.Length; i++, num++)
        {
            char ch = input[num];
            if (ch == '\r')
            {
                builder.Remove(i, 1);
                i--;
            }
            else if (((ch == '\\') && ((num + 1) < input.Length)) && (input[num + 1] == 'n'))
            {
                // A literal backslash followed by n becomes a single newline.
                builder.Remove(i, 1);
                builder[i] = '\n';
                num++;
            }
            else
            {
                int vav = ch - lookupArray[0, 0];
                // Example: a char equal to lookupArray[0,0] + 5 uses row 5.
                if ((vav >= 0) && (vav < lookupArray.GetLength(0)))
                {
                    if (num == (input.Length - 1))
                    {
                        flag2 = false;
                    }
                    else
                    {
                        // flag2 is true when the next char is in set1 or set2; flag is true when
                        // the previous char is in set1.
                        flag2 = IsInSet1(input[num + 1]) || IsInSet2(input[num + 1]);
                    }
                    if (num == 0)
                    {
                        flag = false;
                    }
                    else
                    {
                        flag = IsInSet1(input[num - 1]);
                    }
                    // flag2 guarantees that num + 1 is in range. A matching pair becomes one char
                    // from column 2 or 3 of lamalefarray, and the second char is consumed.
                    if (flag2 && (ch == 0x644))
                    {
                        char ch2 = input[num + 1];
                        int index = 0;
                        while (index < lamalefarray.GetLength(0))
                        {
                            if (ch2 == lamalefarray[index, 0])
                            {
                                builder[i] = (char)lamalefarray[index, !flag ? 2 : 3];
                                builder.Remove(i + 1, 1);
                                num++;
                                break;
                            }
                            index++;
                        }
                        if (index < lamalefarray.GetLength(0))
                        {
                            continue;
                        }
                    }
                    // Both neighbours give midIdx, previous only gives endIdx, next only gives
                    // iniIdx, and neither gives isoIdx.
                    if (flag2 && (flag != false))
                    {
                        builder[i] = (char)lookupArray[vav, 3];
                    }
                    else if (flag && !flag2)
                    {
                        builder[i] = (char)lookupArray[vav, 1];
                    }
                    else if (!flag && (flag2 != false))
                    {
                        builder[i] = (char)lookupArray[vav, 2];
                    }
                    else if (!flag && !flag2)
                    {
                        builder[i] = (char)lookupArray[vav, 4];
                    }
                    // A zero entry removes the char, and i steps back so the next char lands in
                    // this slot.
                    if (builder[i] == '\0')
                    {
                        builder.Remove(i, 1);
                        i--;
                    }
                }
                else if (IsArabic(ch))
                {
                    // Any other char found in arabicArray, that is a value from columns 1 to 4,
                    // returns the whole input unchanged, with no shaping or reordering.
                    return input;
                }
            }
        }
        ArabicReverse(builder);
        return builder.ToString();
    }

    /// <summary>
    /// Returns the index on a hit, otherwise the bitwise complement of the insertion point, which
    /// is always negative. Searches of arabicArray start past its leading zeros.
    /// </summary>
    private static int BinarySearch(int[] array, int val)
    {
        int iMin = (array == arabicArray) ? arabicSearchStart : 0;
        int iMax = array.Length - 1;
        while (iMin <= iMax)
        {
            int index = (iMin + iMax) >> 1;
            int i = array[index];
            if (i == val)
            {
                return index;
            }
            if (i < val)
            {
                iMin = index + 1;
            }
            else
            {
                iMax = index - 1;
            }
        }
        return ~iMin;
    }

    private static bool IsArabic(char ch)
    {
        int j = ch;
        // Only chars whose high byte is 0x06 or 0xFE are searched; 'A' (0x41) returns false at
        // once.
        if ((((j & 0xff00) ^ 0x600) != 0) && (((j & 0xff00) ^ 0xfe00) != 0))
        {
            return false;
        }
        return (BinarySearch(arabicArray, j) >= 0);
    }

    private static bool IsGenericArabic(char ch)
    {
        int j = ch;
        return ((j >= 0x621) && (j <= 0x64a));
    }

    private static bool IsInSet1(char ch)
    {
        return (BinarySearch(set1, ch) >= 0);
    }

    private static bool IsInSet2(char ch)
    {
        return (BinarySearch(set2, ch) >= 0);
    }

    /// <summary>
    /// Recurses into the smaller partition and loops on the larger one, so stack depth stays
    /// logarithmic.
    /// </summary>
    private static void QuickSort(int[] array, int left, int right)
    {
        do
        {
            int num = left;
            int num2 = right;
            int num3 = array[(num + num2) >> 1];
            do
            {
                while (array[num] < num3)
                {
                    num++;
                }
                while (num3 < array[num2])
                {
                    num2--;
                }
                if (num > num2)
                {
                    break;
                }
                if (num < num2)
                {
                    int num4 = array[num];
                    array[num] = array[num2];
                    array[num2] = num4;
                }
                num++;
                num2--;
            }
            while (num <= num2);
            if ((num2 - left) <= (right - num))
            {
                if (left < num2)
                {
                    QuickSort(array, left, num2);
                }
                left = num;
            }
            else
            {
                if (num < right)
                {
                    QuickSort(array, num, right);
                }
                right = num2;
            }
        }
        while (left < right);
    }

    private static void StringReverse(StringBuilder input)
    {
        StringReverse(input, 0, input.Length);
    }

    /// <summary>
    /// Reverses input[index .. index + length) in place, stopping at the midpoint.
    /// </summary>
    private static void StringReverse(StringBuilder input, int index, int length)
    {
        for (int i = 0; i < length; i++)
        {
            int num2 = (length - i) - 1;
            if (num2 <= i)
            {
                break;
            }
            char ch = input[index + num2];
            input[index + num2] = input[i + index];
            input[i + index] = ch;
        }
    }
#region ArabicReverse
    /// <summary>
    /// Each line is reordered separately, so line order is kept.
    /// </summary>
    private static void ArabicReverse(StringBuilder input)
    {
        string[] strArray = input.ToString().Split(new char[] { '\n' });
        input.Remove(0, input.Length);
        for (int i = 0; i < strArray.Length; i++)
        {
            StringBuilder line = new StringBuilder(strArray[i]);
            ArabicReverseLine(line);
            if (i > 0)
            {
                input.Append("\n");
            }
            input.Append(line.ToString());
        }
    }

    /// <summary>
    /// Reverses the whole line, then reverses each run of non-Arabic chars back. With chars a, b,
    /// X, Y where X and Y are Arabic, this gives Y X b a and then Y X a b. Spaces and digits count
    /// as non-Arabic and join those runs.
    /// </summary>
    private static void ArabicReverseLine(StringBuilder input)
    {
        StringReverse(input);
        for (int i = 0; i < input.Length; i++)
        {
            if (!IsArabic(input[i]))
            {
                int num2 = 0;
                while (((i + num2) < input.Length) && !IsArabic(input[i + num2]))
                {
                    num2++;
                }
                StringReverse(input, i, num2);
                // Skips past the run just restored.
                i += num2 - 1;
            }
        }
    }

    private static void ArabicReverse1(StringBuilder input)
    {
        StringBuilder builder = new StringBuilder();
        StringBuilder builder2 = new StringBuilder();
        StringBuilder builder3 = new StringBuilder();
        string[] strArray = input.ToString().Split(new char[] { '\n' });
        for (int i = 0; i < strArray.Length; i++)
        {
            string str = strArray[i];
            char[] characters = str.ToCharArray();
            System.Array.Reverse(characters);
            str = new string(characters);
            builder2.Remove(0, builder2.Length);
            for (int j = 0; j < str.Length; )
            {
                if (SkipArabicReverse(str[j]))
                {
                    builder3.Remove(0, builder3.Length);
                    while ((j < str.Length) && SkipArabicReverse(str[j]))
                    {
                        builder3.Append(str[j]);
                        j++;
                    }
                    characters = builder3.ToString().ToCharArray();
                    System.Array.Reverse(characters);
                    builder2.Append(builder3);
                }
                else
                {
                    builder2.Append(str[j]);
                    j++;
                }
            }
            if (i > 0)
            {
                builder.Append("\n");
            }
            builder.Append(builder2.ToString());
        }
        input.Remove(0, input.Length);
        input.Append(builder.ToString());
    }

    private static bool SkipArabicReverse(char c)
    {
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[a-zA-Z]");
        bool flag = (((char.IsDigit(c) || regex.IsMatch(c.ToString())) || (c == '[')) || (c == ']')) || (c == '{') || (c == '-') || (c == '}');
        return flag;
    }
#endregion
}
