// ------------------------------------------------------------------
/**
 *  csvファイル読込.
 */
// ------------------------------------------------------------------
using UnityEngine;
using System.Collections;
using System.Text;
using System;

namespace Belletra
{
    /// <summary>
    /// CSV ファイル 読込.
    /// </summary>
    public class CsvReader
    {
        /// <summary>
        /// 文章コード.
        /// </summary>
        public enum EncodeType
        {
            /// <summary>
            /// Shift_JIS is the default, and GetEncoding treats any value it does not match as
            /// Shift_JIS.
            /// </summary>
            SJIS,
            EUC,
            UNICODE,
            UTF8,
        }

        /// <summary>
        /// 文字コードタイプ.
        /// </summary>
        private static EncodeType mEncodeType = EncodeType.SJIS;

        /// <summary>
        /// 読み込んだテキストのコードタイプを教えてくれる.
        /// </summary>
        public static EncodeType encodeType
        {
            get { return mEncodeType; }
            // The setting is static, so changing it affects every later parse in the process.
            set { mEncodeType = value; }
        }

        /// <summary>
        /// 文字コードタイプに対応するエンコーディングを返す.
        /// </summary>
        private static Encoding GetEncoding()
        {
            switch (mEncodeType)
            {
                case EncodeType.EUC: return Encoding.GetEncoding("euc-jp");
                case EncodeType.UNICODE: return Encoding.Unicode;
                case EncodeType.UTF8: return Encoding.UTF8;
                // Both SJIS and any other unmatched value end up here.
                default: return Encoding.GetEncoding("shift_jis");
            }
        }


        /// <summary>
        /// CSVデータを読み込む.
        /// </summary>
        public static ArrayList LoadCsv(string path)
        {
            // The path is resolved by Resources.Load, relative to a Resources folder.
            TextAsset textAsset = (TextAsset)UnityEngine.Resources.Load(path);
            return LoadCsvFromBytes(textAsset.bytes);
        }
        /// <summary>
        /// CSVデータを読み込む。バイナリ版.
        /// </summary>
        public static ArrayList LoadCsvFromBytes(byte[] bytes)
        {
            // A null buffer returns null without decoding anything. CsvBase then stores that null
            // as its list.
            if (bytes == null)
            {
                return null;
            }
            // Byte[]を文字列に変換.
            string textString = GetEncoding().GetString(bytes);

            // 型変換
            return CsvToArrayList(textString);
        }


        /// <summary>
        /// CSV形式のテキストをArrauListに変換する.
        /// </summary>
        public static ArrayList CsvToArrayList(string csvText)
        {
            // 末尾の余計な改行を削除しておく.
            csvText = csvText.Trim(new char[] { '\r', '\n' });
			
            // CSV格納格納用の変数.
            ArrayList resultList = new ArrayList();

            // 行（Row）格納用の変数.
            ArrayList rowList = new ArrayList();
            // Quoted-field handling can grow the text, so this length is updated whenever a
            // closing quote is appended.
            int length = csvText.Length;
            int begin = 0;
            int end   = 0;
            // Holds the current field's text. It is reassigned on every pass before being added to
            // the row.
            string str= string.Empty;

            // Each pass reads one field that starts at begin. A row ends at a newline, and the
            // parse ends at the end of the text. Text left empty after trimming still produces one
            // row holding one empty string.
            while(true)
            {
                // 先頭にあるスペースを飛ばす
                for (; begin < length && (csvText[begin] == ' ' || csvText[begin] == '\t'); begin++) { }

                if (begin < length && csvText[begin] == '"')
                {	// 先頭の文字が " （文字列なら）
                    end = begin;
                    // Scans for the closing quote while skipping over doubled quotes. For
                    // `"a""b",c` the scan finds the quote at 2, sees another quote at 3 and steps
                    // past it, then finds 5 followed by a comma, which ends the field.
                    while(true)
                    {	// 文字列の終端を探す
                        // end+1 以降で最初に出現する " のインデックスを返す
                        end = csvText.IndexOf('"', end + 1);
                        // " が見つからない。
                        if (end < 0){
                        	// エラー
                        	UnityEngine.Debug.Break();
                        	// 終端の " を補い、残りを文字列とみなす
                        	csvText += "\"";
                        	// Once the missing quote is appended, the field closes at the new last
                        	// character.
                        	length = csvText.Length;
                        	end = length - 1;
                        }
                        // 終端の文字 or 次の文字が " でなければ、
                        // 文字列を抜け出す。そうでなければ、上の処理を再開。
                        if (end + 1 == length || csvText[end + 1] != '"')
                        {
                            // The field ends here when the quote is the last character or the next
                            // character is not another quote.
                            break;
                        }
                        // "" が見つかったら、エスケープをはずす
                        end++;
                    }
                    // 文字列とみなして格納
                    str = csvText.Substring(begin, end - begin + 1);
                    // 先頭と終端の " を削除し、"" を " に戻す。
                    str = str.Substring(1, str.Length - 2).Replace("\"\"", "\"");
                    // Characters between the closing quote and the next comma or newline are
                    // dropped, including the '\r' of a CRLF line ending.
                    end++;

                    // 次のカンマ or 改行が見つかるまで読み飛ばす。
                    for (; end < length && csvText[end] != ',' && csvText[end] != '\n'; end++) { }
                }
                else
                {	// 先頭の文字が " 以外（数値なら）
                    // An unquoted field runs to the next comma or newline. TrimEnd then removes
                    // trailing spaces and any '\r' from CRLF text.
                    end = begin;
                    // 次のカンマ or 改行が見つかるまで読み飛ばす。
                    for (; end < length && csvText[end] != ',' && csvText[end] != '\n'; end++) { }

                    // 数値とみなして格納
                    str = csvText.Substring(begin, end - begin).TrimEnd();
                }

                // フィールドの内容を rowList に格納
                rowList.Add(str);

                // 改行かファイルの終端なら行を確定する.
                if (end >= length || csvText[end] == '\n')
                {
                    // ArrayList は要素数が自動で拡張されるので、
                    // 想定要素に収まっていた場合に呼ぶとリストはサイズ分縮むらしい。
                    rowList.TrimToSize();

                    // resultListに追加する
                    resultList.Add(rowList);
                    // The next row starts with the previous row's width as its capacity.
                    rowList = new ArrayList(rowList.Count);

                    // ファイルの終端なら抜ける
                    if (end >= length)
                    {
                        // The last row is added before the loop ends, even when the text has no
                        // final newline.
                        break;
                    }
                }
                // The next field starts just after the comma or newline.
                begin = end + 1;
            }

            // 使わない箇所を切り落とす
            resultList.TrimToSize();

            // The result is a list of rows, and each row is a list of strings.
            return resultList;
        }
    }
}
