using System;


using System.Linq;

using System.Text;



namespace Common

{
    public static class PinYinConverter

    {

        private static readonly int[] pinYinUTF;

        private static readonly string[] pinYinString;

        private static readonly string[] KeepWord;

        private static readonly string[] KeepWordPinYin;



        /// <summary>

        /// 获取单个字符拼音的首字母

        /// </summary>

        public static string GetFirst(char ch)

        {

            string str = Get(ch);

            // Get can return an empty string for unlisted characters, so Substring is guarded.
            if (!string.IsNullOrEmpty(str))

            {

                str = str.Substring(0, 1);

            }

            return str;

        }

        /// <summary>

        /// 获取字符串中每个字符拼音的首字母

        /// </summary>

        public static string GetFirst(string str)

        {

            StringBuilder sb = null;



            // Null or empty input yields an empty string rather than throwing.
            bool GetConv = !string.IsNullOrEmpty(str);

            if (GetConv)

            {

                sb = new StringBuilder(str.Length + 1);

            }



            if (GetConv)

            {

                char[] chs = str.ToCharArray();



                for (int i = 0; i < chs.Length; i++)

                {

                    char ch = chs[i];



                    sb.Append(GetFirst(ch));

                }

                return sb.ToString();



            }



            else

            {

                return string.Empty;



            }



        }

        /// <summary>

        /// 将单个字符转换为拼音。

        /// </summary>

        public static string Get(char ch)

        {

            string strName;



            // Latin-1, punctuation, separators and characters outside U+4E00..U+9FA5 are returned
            // unchanged.
            if (ch <= 255)

            {

                strName = ch.ToString();

            }

            else if (char.IsPunctuation(ch) || char.IsSeparator(ch))

            {

                strName = ch.ToString();

            }

            else if (ch < 19968 || ch > 40869)

            {

                strName = ch.ToString();

            }

            else

            {

                // Code page 936 encodes each character in this range as two bytes, so array[0] and
                // array[1] both exist here.
                byte[] array = Encoding.GetEncoding(936).GetBytes(ch.ToString());



                // Folds the two bytes into one negative code. For example, bytes 0xB0 0xA1 give
                // 176*256 + 161 - 65536 = -20319, the lowest code the tables handle.
                int i1 = array[0] * 256 + array[1] - 65536;

                if (i1 > 0 && i1 < 160)

                {

                    strName = ch.ToString();

                }

                else if (i1 > -2050 || i1 < -20319)

                {

                    strName = ch.ToString();

                }

                else if (i1 <= -10247)

                {

                    strName = string.Empty;



                    // The table holds 12 blocks of 33 ascending start codes. Scanning blocks from
                    // the top finds the first block whose start is at or below i1, then the last
                    // entry in it at or below i1. That entry is the pinyin for the whole code span
                    // beginning there.
                    for (int iBlock = 11; iBlock >= 0; iBlock--)

                    {

                        int iStart = iBlock * 33;



                        if (i1 < PinYinConverter.pinYinUTF[iStart])

                        {

                            continue;

                        }



                        for (int iIndex = iStart + 32; iIndex >= iStart; iIndex--)

                        {

                            if (PinYinConverter.pinYinUTF[iIndex] <= i1)

                            {

                                strName = PinYinConverter.pinYinString[iIndex];

                                break;

                            }

                        }

                        // Stops after the first block that can hold i1; lower blocks can only hold
                        // smaller codes.
                        break;

                    }

                }

                else

                {

                    // Codes above -10247 have no range table; only characters listed in KeepWord
                    // get pinyin, and all others become empty.
                    int index = Array.IndexOf<string>(KeepWord, ch.ToString());

                    if (index != -1)

                    {

                        strName = KeepWordPinYin[index];

                    }

                    else

                    {

                        strName = string.Empty;

                    }

                }

            }



            return strName;

        }

        /// <summary>

        /// 将字符串转换成拼音

        /// </summary>

        public static string Get(string str)

        {

            StringBuilder sb = null;



            bool GetConv = !string.IsNullOrEmpty(str);

            if (GetConv)

            {

                // Reserves ten characters per input character for the longer pinyin syllables.
                sb = new StringBuilder(str.Length * 10);

            }



            if (GetConv)

            {

                char[] chs = str.ToCharArray();



                for (int i = 0; i < chs.Length; i++)

                {

                    char ch = chs[i];



                    sb.Append(Get(ch));

                }

                return sb.ToString();



            }



            else

            {

                return string.Empty;



            }



        }



    }

}
