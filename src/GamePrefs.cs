using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;

public static class GamePrefs
{
	//name of "money" playerPref
	const string PlayerPrefMoneyName = "Money";

	//name of "score" playerPref
	const string PlayerPrefScoreName = "Score";

	//setting player's money amount
	public static void SetPlayerMoney(int amount){
		(StoreInfo.Currencies [0]).ResetBalance(amount);
	}

	//add to player's money
	public static void AddPlayerMoney(int amount){
		(StoreInfo.Currencies [0]).Give(amount);
	}

	//take from player's money
	public static void TakePlayerMoney(int amount){
		(StoreInfo.Currencies [0]).Take(amount);
	}
	
	//getting players money
	public static int GetPlayerMoney(){
		return (StoreInfo.Currencies [0]).GetBalance();
	}

	//shows if it's first game start or not
	public static bool FirstStart {
		get { return PlayerPrefs.GetInt ("FirstStart", 0) == 0;} 
		set { if (value){PlayerPrefs.SetInt("FirstStart",0);} 
			  else {PlayerPrefs.SetInt("FirstStart",1);}}
	}

	//setting max Score
	public static int SetScore(int score){
		int maxScore = PlayerPrefs.GetInt (PlayerPrefScoreName);
		//cheking the score
		if (score > maxScore) {
			PlayerPrefs.SetInt(PlayerPrefScoreName,score);
			return score;
		}

		return maxScore;
	}

	//getting the score
	public static int GetScore(){
		return PlayerPrefs.GetInt (PlayerPrefScoreName);
	}

}
