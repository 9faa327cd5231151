/*
 * Loads banned words from a streaming-assets text file, then detects or masks them in strings. One
 * shared instance holds the list, and LoadBanWordData runs as a coroutine; until it finishes, the
 * other methods treat the null list as having no words.
 */
using System.Collections;
using UnityEngine;
using data;

namespace data
{
	public class StreamingData
	{
		public string[] banWords;

		private static StreamingData instance;

		public static StreamingData GetInstance()
		{
			if (instance == null)
			{
				instance = new StreamingData();
			}
			return instance;
		}

		public IEnumerator LoadBanWordData()
		{
			string fileName = string.Empty;
			if (!GameDefines.ISForShenHe)
			{
				fileName = "banwords.txt";
			}
			else
			{
				fileName = "banwordstishen.txt";
			}
			WWW www;
			if (Application.platform == RuntimePlatform.Android)
			{
				www = new WWW(Application.streamingAssetsPath + "/" + fileName);
			}
			else
			{
				// Paths on platforms other than Android need the file URL prefix.
				www = new WWW("file:///" + Application.streamingAssetsPath + "/" + fileName);
			}
			yield return www;
			if (!www.Equals(string.Empty) && !www.Equals(null))
			{
				Debug.Log(www.text);
				// Entries are separated by the ideographic comma.
				banWords = www.text.Split('、');
			}
		}

		public void ReplaceBanWord(string oldWord, out string newWord)
		{
			// Stays empty when no entry matches.
			newWord = string.Empty;
			if (banWords == null)
			{
				return;
			}
			string result = oldWord;
			foreach (string text in banWords)
			{
				if (!string.IsNullOrEmpty(text.Trim()) && oldWord.Contains(text))
				{
					int num = text.ToCharArray().Length;
					string text2 = string.Empty;
					for (int j = 0; j < num; j++)
					{
						text2 += "*";
					}
					// Each entry becomes one asterisk per character, so banning "b" turns "abc"
					// into "a*c".
					result = result.Replace(text, text2);
					newWord = result;
				}
			}
		}

		public bool CheckIfHaveBanWord(string str)
		{
			if (banWords == null)
			{
				return false;
			}
			foreach (string text in banWords)
			{
				if (!string.IsNullOrEmpty(text.Trim()) && str.Contains(text))
				{
					return true;
				}
			}
			return false;
		}
	}
}
