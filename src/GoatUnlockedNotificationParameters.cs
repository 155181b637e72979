/*
 * Carries the unlocked goat's name and whether it went straight into the party.
 */
using UnityEngine;

public class GoatUnlockedNotificationParameters : NotificationParameters {
	
	public string goatName;
	public bool inParty;
	
	public GoatUnlockedNotificationParameters(string name, bool included)
	{
		
		goatName = name;
		inParty = included;
	}
}
