/*
 * Static helpers that read and write game progress and settings in PlayerPrefs: coin counts, the
 * sound flag, chosen outfit and wallpaper ids, and each shop item's bought state. Shop items
 * round-trip as a single string; saveShopItems encodes the groups, and loadShopItems parses that
 * string back onto the passed array, writing the array first when nothing is stored yet.
 */
using UnityEngine;

public class SaveLoad : MonoBehaviour {

	public static int[] loadScores(){
		// Unset keys read as 0, so a fresh install returns coins 0 and total 0, coins at index 0
		// and the total at index 1.
		int[] scores = new int[2];
		scores[0] = PlayerPrefs.GetInt("coins");
		scores[1] = PlayerPrefs.GetInt("totalScoins");
		return scores;
	}

	public static void saveScores(int score, int totalScore){
		PlayerPrefs.SetInt("coins", score);
		PlayerPrefs.SetInt("totalScoins", totalScore);
	}

	public static void saveHighScore(int score){
		// Writes the same key as the second value of saveScores.
		PlayerPrefs.SetInt("totalScoins", score);
	}
	public static void saveScore(int score){
		PlayerPrefs.SetInt("coins", score);
	}

	public static bool soundEnabled(){
		bool isEnabled = true;
		// A missing key reads as 0, so sound counts as off until saveSound(true) has run.
		int sound = PlayerPrefs.GetInt("sound");
		if(sound == 0){
			isEnabled = false;
		}
		return isEnabled;
	}

	public static void saveSound(bool enabled){
		int value = 0;
		if(enabled){
			value = 1;
		}
		PlayerPrefs.SetInt("sound", value);
	}

	public static int loadOutfit(){
		return PlayerPrefs.GetInt("outfit");
	}

	public static void saveOutfit(int id){
		PlayerPrefs.SetInt("outfit", id);
	}

	public static int loadWalpaper(){
		return PlayerPrefs.GetInt("walpaper");
	}

	public static void saveWalpaper(int id){
		PlayerPrefs.SetInt("walpaper", id);
	}

	/// <summary>
	/// Format is name=id-bought,id-bought|name=...; a group with no items is saved as name=, and the
	/// last Substring throws if the whole list is empty.
	/// </summary>
	public static ShopItemsDB[] saveShopItems(ShopItemsDB[] items){
		string str = string.Empty;
		foreach(ShopItemsDB sidb in items){
			str += sidb.name + "=";
			foreach(ShopItems si in sidb.items){
				string bought = "0";
				if(si.bought){
					bought = "1";
				}
				str += si.id+"-"+bought+",";
			}
			// Drops the comma after the group's last item before adding the group separator.
			str = str.TrimEnd(',');
			str += "|";
		}
		str = str.Substring(0, str.Length - 1);
		if(!string.IsNullOrEmpty(str)){
			PlayerPrefs.SetString("shopItems", str);
		}
		return items;
	}

	public static ShopItemsDB[] loadShopItems(ShopItemsDB[] items){
		string saved = PlayerPrefs.GetString("shopItems");
		if(string.IsNullOrEmpty(saved)){
			// Nothing stored yet: the passed items are written as they are, and returned
			// unchanged.
			saveShopItems(items);
			saved = PlayerPrefs.GetString("shopItems");
		}else{
			string[] buyItems = saved.Split('|');
			foreach(string str in buyItems){
				string name = str.Split('=')[0];
				// For a stored group hats=3-1,5-0, name is hats and dataItems holds 3-1 and 5-0;
				// an empty group yields no entries.
				string[] dataItems = str.Split('=')[1].Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
				foreach(ShopItemsDB dbItems in items){
					// Groups with unknown names and ids not in the group are skipped; items
					// missing from the string keep their current bought value.
					if(dbItems.name == name){
						foreach(string str2 in dataItems){
							string[] itemData = str2.Split('-');
							bool bought = false;
							int id = int.Parse(itemData[0]);
							if(itemData[1] == "1"){
								bought = true;
							}
							foreach(ShopItems item in dbItems.items){
								if(id == item.id){
									item.bought = bought;
								}
							}
						}
					}
				}
			}
		}
		return items;
	}

}
