/*
 * Asset describing one inventory item: its localized name and description, category, level and
 * icon, plus effect and collectible settings. Combinable collectibles are chained through
 * FirstItem, NextItem and PreviousItem. CanvasShow walks NextItem from FirstItem and compares the
 * number of obtained parts with Parts.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu]
public class Item : ScriptableObject
{
	public enum ItemCategory
	{
		Effects,
		Collectibles,
		Jellyfish,
		Art
	}

	public enum ItemFoundLevel
	{
		School,
		Shotengai,
		Street,
		Mall,
		Docks,
		Field,
		Temple,
		ApartmentBuilding,
		Sewers
	}

	public string ItemName = "New Item";

	public Language[] NameLanguages;

	public Language[] DescriptionLanguages;

	//==================================ETC
	[Space(25)]
	public ItemCategory Category;

	public ItemFoundLevel Level;

	public Sprite ItemIcon;

	//Effect Settings
	[Space(25)]
	public bool canBeAccumulated;

	public int accumulableIndex;

	//Collectible Settings
	[Space(25)]
	public bool canBeCombined;

	public bool hasBeenUsed;

	public int Parts;

	public Item NextItem;

	public Item PreviousItem;

	public Item FirstItem;

	public bool dontShowInCollectibleSelection;

	public void SetHasBeenUsed(bool value)
	{
		hasBeenUsed = value;
	}
}
