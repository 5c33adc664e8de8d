/*
 * Represents one Facebook user parsed from a nested string-keyed dictionary, with an optional
 * texture and selection flag. Other dictionaries are matched against it to fill in tagId by
 * picture URL and score by ID. A static helper orders users by descending score.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dalvera.Facebook
{
	[System.Serializable]
	public class User
	{
		public string name;
		public string id;
		public string tagId;
		public string type;
		public string picture;
		public int score;
		
		public bool selected = false;
		
		public Texture2D image;
		
		/// <summary>
		/// Requires the keys id, name and picture→data→url. A missing key throws
		/// KeyNotFoundException, and a picture value that is not a dictionary leads to a
		/// NullReferenceException.
		/// </summary>
		public User(Dictionary<string, object> dict, string type)
		{
			Dictionary<string, object>  profile = dict["picture"] as Dictionary<string,object>;
			Dictionary<string, object>  data = profile["data"] as Dictionary<string,object>;
			
			id = dict["id"].ToString();
			name = dict["name"].ToString();
			picture = data["url"].ToString();
			
			this.type = type;
		}
		
		/// <summary>
		/// Matches on picture URL rather than ID and sets tagId only on a match. Once loadTexture
		/// has cleared picture, no URL matches.
		/// </summary>
		public bool setTagID(Dictionary<string, object> dict)
		{
			Dictionary<string, object>  profile = dict["picture"] as Dictionary<string,object>;
			Dictionary<string, object>  data = profile["data"] as Dictionary<string,object>;
			string url = data["url"].ToString();
			string tId = dict["id"].ToString();
			
			if (url == picture)
			{
				tagId = tId;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Expects {"user":{"id":…},"score":…}. An unparsable score becomes 0, but it is stored
		/// only when the user ID equals id.
		/// </summary>
		public bool updateScore(Dictionary<string, object> dict)
		{
			Dictionary<string, object>  dictUser = dict["user"] as Dictionary<string,object>;

			string uID = dictUser["id"].ToString();
			int sco = 0;
			int.TryParse(dict["score"].ToString(), out sco);
			if (id == uID)
			{
				score = sco;
				return true;
			}
			return false;
		}
		
		public void loadTexture(Texture2D data)
		{
			image = data;
			picture = string.Empty;
		}
		
		// Sort or order user array based on their score(descending)
		public static User[] sortUsersByScore(List<User> userList)
		{
			User[] sortedUsers = new User[userList.Count];
			
			List <User> sortedList = new List<User>();
			for (int i = 0; i < userList.Count; i++) 
			{
				sortedList.Add(getUserWithHighScore(userList, sortedList));
			}
			
			for(int i = 0; i < sortedList.Count; i++)
			{
				sortedUsers[i] = sortedList[i];
			}
			return sortedUsers;
		}
		
		/// <summary>
		/// Returns null once every entry is already in sortedList. Because the comparison uses
		/// &lt;=, the last of several equal scores wins.
		/// </summary>
		private static User getUserWithHighScore(List<User> userList, List<User> sortedList)
		{
			User highScore = null;
			// get the first not sorted item to use as an initial value
			for(int i = 0; i < userList.Count; i++)
			{
				if (highScore == null && !sortedList.Contains(userList[i]))
				{
					highScore = userList[i];
				}
			}
			
			// compare their score
			if (highScore != null)
			{
				for(int i = 0; i < userList.Count; i++)
				{
					if (highScore.score <= userList[i].score && !sortedList.Contains(userList[i]))
					{
						highScore = userList[i];
					}
				}
			}
			
			return highScore;
		}
	}
}
