/*
 * Holds one badge's six values (power, gold price and modifier, score price and modifier,
 * description ID), each set by the constructor.
 */
using UnityEngine;

public class Badge {	
	public int power;
	public int goldPrice;
	public float goldMod;
	public int scorePrice;
	public float scoreMod;
	public string descriptionID; 	
	public Badge ( int power, int goldPrice, float goldMod,  int scorePrice, float scoreMod, string descriptionID) {
		this.power = power;
		this.goldPrice = goldPrice;
		this.goldMod = goldMod;
		this.scorePrice = scorePrice;
		this.scoreMod= scoreMod;
		this.descriptionID = descriptionID;
	}
	
}
