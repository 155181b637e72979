/*
 * Reads up to maxNumberOfGoats selected goat names from PlayerPrefs, records each one's level and
 * spawns the matching prefab at that slot's starting position. The constructor runs the whole load
 * in order. Later, addLevelUpNotifications rereads the levels and compares them with those stored
 * at load to report goats that levelled up. AddGoat writes a name into the first slot marked
 * "none" in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoatManager
{		
	// number of goats allowed
	public int maxNumberOfGoats = 4;
	public Vector3[] startingPositions;
	string[] selectedGoatNames;
	string[] selectedGoatResourceName;
	int[] initialLevelValues;
	int[] finalLevelValues;
	
	public GoatManager(Vector3[] pos)
	{
		// Positions are indexed by slot, so the array needs an entry at the index of every filled
		// slot.
		startingPositions = pos;
		// selectedGoatNames must be filled first, because both the level lookup and LoadGoats read
		// it.
		FindGoatIndexes();
		FindInitialGoatLevels();
		LoadGoats();
	}
	
	void FindGoatIndexes()
	{
		selectedGoatNames = new string[maxNumberOfGoats];
		
		for(int i=0; i<maxNumberOfGoats; i++)
		{			
			selectedGoatNames[i] = PlayerPrefs.GetString(PlayerPrefKeys.selectedGoatIndexs[i],"none");
		}
	}
	
	void FindInitialGoatLevels()
	{
		initialLevelValues = new int[maxNumberOfGoats];
		selectedGoatResourceName = new string[maxNumberOfGoats];
		for(int i=0; i<selectedGoatNames.Length; i++)
		{
			initialLevelValues[i] = GoatUtility.GetGoatLevel(selectedGoatNames[i]);
			// The resource name joins the goat's name and level, e.g. a name N at level 2 loads
			// resource "N2".
			selectedGoatResourceName[i] = selectedGoatNames[i] + initialLevelValues[i];
		}
	}
	
	void FindFinalGoatLevels()
	{
		finalLevelValues = new int[maxNumberOfGoats];
		for(int i=0; i<selectedGoatNames.Length; i++)
		{
			finalLevelValues[i] = GoatUtility.GetGoatLevel(selectedGoatNames[i]);
		}
	}
	
	void LoadGoats()
	{
		for(int i=0; i<maxNumberOfGoats; i++)
		{
			if(selectedGoatNames[i] != "none")
			{
				UnityEngine.Object.Instantiate(Resources.Load(selectedGoatResourceName[i]),startingPositions[i],Quaternion.identity);
			}
		}
	}
	
	public bool AddGoat(string name)
	{
		for(int i=0; i<maxNumberOfGoats; i++)
		{
			// Free slots are judged by the names read at construction, while the write goes only
			// to PlayerPrefs, so selectedGoatNames stays unchanged until a new GoatManager reads
			// it.
			if(selectedGoatNames[i] == "none")
			{
				PlayerPrefs.SetString(PlayerPrefKeys.selectedGoatIndexs[i], name);
				return true;
			}
		}
		return false;
	}
	
	public IEnumerable<NotificationParameters> addLevelUpNotifications()
	{
		List<NotificationParameters> notifications = new List<NotificationParameters>();
		FindFinalGoatLevels();
		for(int i=0; i < finalLevelValues.Length; i++)
		{
			// Only a strict increase produces a notification, and it carries the new level.
			if(initialLevelValues[i] < finalLevelValues[i])
			{
				notifications.Add(new LevelUpNotificationParameters(selectedGoatNames[i],finalLevelValues[i]));
			}
		}
		
		return notifications;
	}
	
}
