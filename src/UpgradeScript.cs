/*
 * Three upgrade tiers drawn as GUITextures and bought in order. Start makes tier 1 owned, tier 2
 * available and tier 3 locked. On each left-click frame, clicking an available, unowned tier makes
 * it owned and makes the next tier available. Each Upgrade retints its texture whenever its state
 * changes.
 */
using UnityEngine;

public class UpgradeScript : MonoBehaviour {

	public GUITexture upgrade1;
	public GUITexture upgrade2;
	public GUITexture upgrade3;

	private Upgrade [] upgrades = new Upgrade[3];
	// Use this for initializatione
	void Start () {
		upgrades[0] = new Upgrade(upgrade1, 1, true, true);
		upgrades[1] = new Upgrade(upgrade2, 2, true, false);
		upgrades[2] = new Upgrade(upgrade3, 3, false, false);
	}
	
	// Update is called once per frame
	void Update () {
		ProcessMouseControl();
	}

	
	/// <summary>
	/// Only the press frame is handled. The else-if chain means at most one tier reacts per click.
	/// </summary>
	private bool ProcessMouseControl()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			if(upgrade1.HitTest(mousePos))
			{
				// Owning tier 1 opens tier 2, and owning tier 2 opens tier 3. Tier 3 opens
				// nothing.
				if(upgrades[0].isAvailable() && !upgrades[0].isOwned())
				{
					upgrades[0].setOwned(true);
					upgrades[1].setAvailable(true);
				}
			}
			else if(upgrade2.HitTest(mousePos))
			{
				if(upgrades[1].isAvailable() && !upgrades[1].isOwned())
				{
					upgrades[1].setOwned(true);
					upgrades[2].setAvailable(true);
				}
			}
			else if(upgrade3.HitTest(mousePos))
			{				
				if(upgrades[2].isAvailable() && !upgrades[2].isOwned())
				{
					upgrades[2].setOwned(true);
				}
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Every state change goes through color, which also runs in the constructor, so the tint
	/// always matches the flags.
	/// </summary>
	private class Upgrade
	{

		private GUITexture guiT;
		private int upGradeLevel;
		private bool available;
		private bool owned;
		public Upgrade(GUITexture gui, int level, bool avail, bool ownd)
		{
			guiT = gui;
			upGradeLevel = level;
			available = avail;
			owned = ownd;
			
			color();
		}

		public bool isAvailable()
		{
			return available;
		}
		public bool isOwned()
		{
			return owned;
		}
		public void setAvailable(bool avail)
		{
			available = avail;
			color();
		}
		public void setOwned(bool own)
		{
			owned = own;
			color();
		}

		/// <summary>
		/// Neither available nor owned gives red. Available but unowned gives dark grey (0.25). Any
		/// owned tier, available or not, gives mid grey (0.5).
		/// </summary>
		private void color()
		{
			if(!isAvailable() && !isOwned())
			{
				guiT.color = new Color(1, 0, 0);
			}
			else if (isAvailable() && !isOwned())
			{
				guiT.color = new Color(0.25f, 0.25f, 0.25f);
			}
			else
			{
				guiT.color = new Color(0.5f, 0.5f, 0.5f);
			}
		}

	}

}
