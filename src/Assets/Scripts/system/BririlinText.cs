/*
 * Translates interface text through the language service, falling back to a built-in table. Text
 * the service changes is returned at once; Japanese text is returned unchanged. Otherwise,
 * newlines are turned into <br> in both the table, once, and the input. The table entry whose
 * first column matches then supplies column 1.
 */
using java.lang;
using bririlin.unity.util;

namespace system
{
public class BririlinText
{
 public BririlinText() {}

 private static string[][] TRANSLATE_TABLE = {};

 private static bool convertTranslateTable_;

 public static string LT(string text)
 {
  string result = Language.TranslateText(text, true);
  if(result != text) return result;

  if(Language.Japanese()) return text;

  // The table is converted in place only once; the flag keeps later calls from repeating the pass.
  if(!convertTranslateTable_)
  {
   for(int i = 0; i < TRANSLATE_TABLE.Length; i ++)
   {
    for(int j = 0; j < TRANSLATE_TABLE[i].Length; j ++)
    {
     TRANSLATE_TABLE[i][j] = StringUtil.Replace(TRANSLATE_TABLE[i][j], "\n", "<br>");
    }
   }
   convertTranslateTable_ = true;
  }

  string rstr = StringUtil.Replace(text, "\n", "<br>");
  int sl = 1;
  for(int i = 0; i < TRANSLATE_TABLE.Length; i ++)
  {
   if(sl < TRANSLATE_TABLE[i].Length && TRANSLATE_TABLE[i][0].Equals(rstr))
   {
    return TRANSLATE_TABLE[i][sl];
   }
  }

  // Returns the original text, with its newlines, when no table row matches.
  return text;
 }

 public static string LT(string text, string arg)
 {
  // The translated text and the argument are both passed to StringUtil.Replace; the int overload
  // converts its value with JString.ValueOf first.
  return StringUtil.Replace(LT(text), arg);
 }

 public static string LT(string text, int arg)
 {
  return StringUtil.Replace(LT(text), JString.ValueOf(arg));
 }
}
}
