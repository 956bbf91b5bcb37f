/*
 * Sends each gameplay event to both Firebase Analytics and Unity Analytics from one set of static
 * helpers. Every helper first checks valid(), so nothing is sent once a player passes the
 * premium-money or money thresholds, fails the license check, or is in a multiplayer view. The
 * Firebase call is wrapped in its own try/catch, so a Firebase failure never stops the matching
 * Unity CustomEvent that follows it. Start only records the scene instance and reports a failed
 * license check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Firebase.Analytics;

public class Analytics : MonoBehaviour {

	public static Analytics instance;
	void Start()
	{
		instance = this;
		// This bypasses valid(), which would reject the event, because valid() itself fails
		// whenever this flag is 1.
		if (SecurePrefs.instance.getInt("LicenseCheckFailed") == 1) {
			FirebaseAnalytics.LogEvent ("License_check_failed");
			UnityEngine.Analytics.Analytics.CustomEvent("License_check_failed");
		}
	}
	public static void LogEvent(string name)
	{
		if (valid ()) {
			try{
				FirebaseAnalytics.LogEvent (name);
			}catch (Exception e) {

			}
			// This is outside the try, so it runs even if the Firebase call above throws.
			UnityEngine.Analytics.Analytics.CustomEvent (name);
		}
	}

	
	/// <summary>
	/// Firebase gets item name, a fixed quantity of 1 and the value, while Unity gets a name/value
	/// dictionary. For example, LogEvent("Use_Potion", "Rare") has value 0, so Firebase receives
	/// only item name "Rare" and quantity 1, but Unity still receives value 0.
	/// </summary>
	public static void LogEvent(string eventName ,string name,int value=0)
	{
		if (valid ()) {
			try{
				Parameter[] l = { new Parameter (FirebaseAnalytics.ParameterItemName, name),new Parameter(FirebaseAnalytics.ParameterQuantity,1),
				new Parameter(FirebaseAnalytics.ParameterValue,value)};
				// A zero or negative value is dropped from the Firebase parameters by rebuilding
				// the array without ParameterValue.
				if (value <= 0) {
					l = new Parameter []{ new Parameter (FirebaseAnalytics.ParameterItemName, name),new Parameter(FirebaseAnalytics.ParameterQuantity,1)};
				}
				FirebaseAnalytics.LogEvent (eventName,l);
			}catch (Exception ex) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent (eventName, new Dictionary<string, object> {
				{ "name", name },
				{ "value", value }
			});
			}
	}

	/// <summary>
	/// Works like the int overload, but the value is a float, so fractional amounts keep their
	/// precision in both backends.
	/// </summary>
	public static void LogEventFloat(string eventName ,string name,float value=0f)
	{
		if (valid ()) {
			try{
				Parameter[] l = { new Parameter (FirebaseAnalytics.ParameterItemName, name),new Parameter(FirebaseAnalytics.ParameterQuantity,1),
					new Parameter(FirebaseAnalytics.ParameterValue,value)};
				if (value <= 0) {
					l = new Parameter [] { new Parameter (FirebaseAnalytics.ParameterItemName, name),new Parameter(FirebaseAnalytics.ParameterQuantity,1)};
				}
				FirebaseAnalytics.LogEvent (eventName,l);
			}catch( Exception ex) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent (eventName, new Dictionary<string, object> {
				{ "name", name },
				{ "value", value }
			});
		}
	}

	/// <summary>
	/// Adds an item category to both payloads. The same rule applies: a value of 0 or less is left
	/// out of Firebase but not out of Unity.
	/// </summary>
	public static void LogEvent(string eventName ,string category,string name,int value=0)
	{
		if (valid ()) {
			try{
				Parameter[] l = { new Parameter (FirebaseAnalytics.ParameterItemName, name),new Parameter(FirebaseAnalytics.ParameterItemCategory, category),new Parameter(FirebaseAnalytics.ParameterQuantity,1),
				new Parameter(FirebaseAnalytics.ParameterValue,value)};
				if (value <= 0) {
					l = new Parameter [] { new Parameter (FirebaseAnalytics.ParameterItemName, name),new Parameter(FirebaseAnalytics.ParameterItemCategory, category),new Parameter(FirebaseAnalytics.ParameterQuantity,1)};
				}
				FirebaseAnalytics.LogEvent (eventName,l);
			}catch( Exception ex) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent (eventName, new Dictionary<string, object> {
				{ "name", name },
				{ "category", category },
				{ "value", value }
			});
		}
	}

	/// <summary>
	/// Firebase gets the standard earn-virtual-currency event, with the currency name "Coins".
	/// Unity gets a separate "Earn_Coins" event, so the two backends use different event names for
	/// the same earning.
	/// </summary>
	public static void logEarnCoins(int coins)
	{
		if (valid ()) {
			try{
				Parameter[] l ={
				new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Coins"),
				new Parameter(FirebaseAnalytics.ParameterValue,coins)
			};
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, l);
			}catch(Exception e) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent("Earn_Coins", new Dictionary<string, object> {
				{ "value", coins }
			});
			}
	}
	
	public static void logEarnGems(int gems)
	{
		if (valid ()) {
			try{
				Parameter[] l ={
				new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Gems"),
				new Parameter(FirebaseAnalytics.ParameterValue,gems)
			};
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, l);
			}catch(Exception e) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent("Earn_Gems", new Dictionary<string, object> {
				{ "value", gems }
			});
			}
	}
	/// <summary>
	/// The spent item's name goes into both payloads, so purchases can be grouped by item on either
	/// side.
	/// </summary>
	public static void logSpentCoins(string name,int coins)
	{
		if (valid ()) {
			try{
				Parameter[] l ={
				new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Coins"),
				new Parameter(FirebaseAnalytics.ParameterItemName, name),
				new Parameter(FirebaseAnalytics.ParameterValue,coins)
			};
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, l);
			}catch(Exception e) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent("Spent_Coins", new Dictionary<string, object> {
				{ "name", name },
				{ "value", coins }
			});
			}
	}
	public static void logSpentGems(string name,int gems)
	{
		if (valid ()) {
			try{
				Parameter[] l ={
				new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Gems"),
				new Parameter(FirebaseAnalytics.ParameterItemName, name),
				new Parameter(FirebaseAnalytics.ParameterValue,gems)
			};
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, l);
			}catch(Exception e) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent("Spent_Gems", new Dictionary<string, object> {
				{ "name", name },
				{ "value", gems }
			});
			}
	}

	
	/// <summary>
	/// Firebase receives this as the standard level-up event, and Unity receives it as "Level_Up".
	/// </summary>
	public static void LogLevel(int level)
	{
		if (valid ()) {
			try{
				Parameter[] l ={
				new Parameter(FirebaseAnalytics.ParameterLevel,level)
			};
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, l);
			}catch(Exception e) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent("Level_Up", new Dictionary<string, object> {
				{ "level", level }
			});
			}
	}

	public static void LogAchievement(string name)
	{
		if (valid ()) {
			try{
				Parameter[] l ={
					new Parameter(FirebaseAnalytics.ParameterAchievementId,name)
				};
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventUnlockAchievement, l);
			}catch(Exception e) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent("Unlock_Achievement", new Dictionary<string, object> {
				{ "name", name }
			});
			}
	}
	
	public static void LogViewItemList(string name)
	{
		if (valid ()) {
			try{
				Parameter[] l ={
				new Parameter(FirebaseAnalytics.ParameterItemCategory,name)
			};
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItemList, l);
			}catch(Exception e) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent("View_Items", new Dictionary<string, object> {
				{ "name", name }
			});
			}
	}

	/// <summary>
	/// For Firebase this sets the current screen instead of logging an event. Unity records it as a
	/// "Screen" event that carries the screen name.
	/// </summary>
	public static void LogScreen (string screenName)
	{
		if (valid ()) {
			try{
				FirebaseAnalytics.SetCurrentScreen(screenName,null);
			}catch(Exception e) {
				
			}
			UnityEngine.Analytics.Analytics.CustomEvent("Screen", new Dictionary<string, object> {
				{ "name", screenName }
			});
			}
	}

	/// <summary>
	/// All four conditions must hold. The multiplayer check needs MultiplayerSocial.instance to
	/// exist whenever any logging helper is called.
	/// </summary>
	private static bool valid ()
	{
		return PremiumMoney.getReached () < 1500 && Money.getReached () < 10000000 && SecurePrefs.instance.getInt ("LicenseCheckFailed") != 1 && !MultiplayerSocial.instance.isView ();
	}

	/// <summary>
	/// The message becomes the item name of an "Exception" event with value 0.
	/// </summary>
	public static void LogException (string message, bool b)
	{
		LogEvent ("Exception", message);
	}
}
