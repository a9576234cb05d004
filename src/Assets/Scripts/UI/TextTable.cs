/*
 * Holds localized strings. The serializable classes mirror a JSON table of keyword rows with ko,
 * en and ja columns, and TextTableData keeps one keyword's texts indexed in LANGUAGE_KEYWORD
 * order.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace ProjectBB
{
	[Serializable]
	public class TextTableJSONAtom {
		public string keyword;
		public string ko;
		public string en;
		public string ja;
	}

	[Serializable]
	public class TextTableJSON {
		public List<TextTableJSONAtom> textdata;
	}
	
	public class TextTableData {
		public static string[] LANGUAGE_KEYWORD = new string[] {
			"ko",
			"en",
			"ja",
		};
		
		private string keyword;
		private string[] text;
		
		public string GetKeyword() { return keyword; }
		
		public string GetText(int languageIndex) { return text[languageIndex]; }
	
		private TextTableData() {
		}
		
		public TextTableData(string _keyword, params string[] _text) {
			keyword = _keyword;
			
			// The array is sized to the language count, so with fewer texts, e.g. ("Agree", "a",
			// "b"), slot 2 stays null.
			text = new string[LANGUAGE_KEYWORD.Length];
			int arrIndex = 0;
			foreach (string t in _text) {
				text[arrIndex] = t;
				++arrIndex;
			}
		}
	}
}
