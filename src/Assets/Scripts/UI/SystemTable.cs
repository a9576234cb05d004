/*
 * Reads the build number from the Table/System JSON resource and keeps the default string if that
 * resource is absent. Inside the editor it can instead regenerate the number from the current time
 * and write it back to that same file.
 */
using System;
using System.IO;
using UnityEngine;

namespace ProjectBB
{
	[Serializable]
	public class SystemTableJSON {
		public string buildNumber;
	}
	
	public class SystemTable {
		public static string FILENAME = "System";
		private string buildNumberString = "XXXXXX.XX";
		
		public string GetBuildNumberString() {
			return buildNumberString;
		}

		public SystemTable() {
			LoadSystemFile();
		}
		
		private void LoadSystemFile() {
			TextAsset file = Resources.Load<TextAsset>("Table/" + FILENAME);
			if (file == null) return;
			
			SystemTableJSON jsonData = JsonUtility.FromJson<SystemTableJSON>(file.text);
			buildNumberString = jsonData.buildNumber;
		}
		
		public void ResetBuildNumberStringWithDate() {
			if (!Easy.IsUnityEditor()) return;
			
			DateTime now = System.DateTime.Now;
			// Two-digit month, day and hour, then a dot and the two-digit minute.
			buildNumberString = string.Format("{0:00}{1:00}{2:00}.{3:00}", now.Month, now.Day, now.Hour, now.Minute);
			
			SystemTableJSON jsonData = new SystemTableJSON();
			jsonData.buildNumber = buildNumberString;
			Debug.Log(">> BuildNumber : " + jsonData.buildNumber);
			
			string jsonStr = JsonUtility.ToJson(jsonData, true);
			// Overwrites the JSON that LoadSystemFile reads, in the project's
			// Assets/Resources/Table folder.
			File.WriteAllText(
				Application.dataPath + "/Resources/Table/" + FILENAME + ".json", 
				jsonStr
			);
		}
	}
}
