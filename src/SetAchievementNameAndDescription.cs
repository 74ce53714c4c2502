/*
 * Keeps a static table mapping achievement ids to a display title and description. It shows the
 * entry for whichever SlideList element has focus, writing both texts upper-cased into two
 * exSpriteFont labels. Start resolves the list, subscribes to focus changes and fills the labels
 * once for the current element; OnDestroy unsubscribes. Two static helpers let other code fetch an
 * entry or test whether an id has one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SetAchievementNameAndDescription : MonoBehaviour
{
    /// <summary>
    /// Only the ids listed here count as valid for IsAchievementValid. Unlisted ids give empty
    /// labels or a parameterless struct. Texts are stored in mixed case and upper-cased only for
    /// display. The "\n" in the "Winning 180" description splits that text over two lines.
    /// </summary>
    static Dictionary<AchievementName, AchievementNameDescriptionStruct> achievementToTitleAndDescriptionMap =
        new Dictionary<AchievementName, AchievementNameDescriptionStruct>() {
                { AchievementName.AchievementEarn50000Cash,
                    new AchievementNameDescriptionStruct (
                        "I\'m Rich!",
                        "Earn 50.000 Coins"
                    )
                },

                { AchievementName.AchievementDriveAllVehicles,
                    new AchievementNameDescriptionStruct (
                        "The Collector",
                        "Drive every Car"
                    )
                },

                { AchievementName.AchievementFinishAllLevels,
                    new AchievementNameDescriptionStruct (
                        "Committed",
                        "Pass all Missions (with any Medal)"
                    )
                },

                { AchievementName.AchievementUseRevindAndGetGoldMedal,
                    new AchievementNameDescriptionStruct (
                        "Perfectionist",
                        "Use Rewind to achieve a Gold Medal"
                    )
                },

                { AchievementName.AchievementCollect20GoldMedals,
                    new AchievementNameDescriptionStruct (
                        "Medal Chaser (Gold)",
                        "Earn 20 Gold Medals"
                    )
                },

                { AchievementName.AchievementCollect20SilverMedals,
                    new AchievementNameDescriptionStruct (
                        "Medal Chaser (Silver)",
                        "Earn 20 Silver Medals"
                    )
                },

                { AchievementName.AchievementCollect20BronzeMedals,
                    new AchievementNameDescriptionStruct (
                        "Medal Chaser (Bronze)",
                        "Earn 20 Bronze Medals"
                    )
                },

                { AchievementName.AchievementWinEveryRaceAndCollectAllGoldMedals,
                    new AchievementNameDescriptionStruct (
                        "Completionist",
                        "Beat every Mission with a Gold Medal"
                    )
                },

                { AchievementName.AchievementCompleteFullRaceWithoutCrash,
                    new AchievementNameDescriptionStruct (
                        "Clean Driver",
                        "Pass a Mission without crashing"
                    )
                },

                { AchievementName.AchievementBeatBronzeGhostBySeconds,
                    new AchievementNameDescriptionStruct (
                        "Dominator (Bronze)",
                        "Beat a Bronze Ghost by 10 Seconds"
                    )
                },

                { AchievementName.AchievementBeatSilverGhostBySeconds,
                    new AchievementNameDescriptionStruct (
                        "Dominator (Silver)",
                        "Beat a Silver Ghost by 10 Seconds"
                    )
                },

                { AchievementName.AchievementBeatGoldGhostBySeconds,
                    new AchievementNameDescriptionStruct (
                        "Dominator (Gold)",
                        "Beat a Gold Ghost by 10 Seconds"
                    )
                },

                { AchievementName.AchievementDriveDistanceTotal,
                    new AchievementNameDescriptionStruct (
                        "Long Distance",
                        "Drive a total of 100 Miles in any Car"
                    )
                },

                { AchievementName.AchievementWinRaceInBackwardDirection,
                    new AchievementNameDescriptionStruct (
                        "Winning 180",
						"Win Race by entering finish zone\nfacing backwards"
                    )
                },

                { AchievementName.AchievementDriftIntoFinishZone,
                    new AchievementNameDescriptionStruct (
                        "Winning Drift",
                        "Win Race by Drifting into finish zone"
                    )
                },

                { AchievementName.AchievementHighSpeedDriftWithoutCrashing,
                    new AchievementNameDescriptionStruct (
                        "Speed Drift",
                        "Maintain a Drift driving over 50 mph"
                    )
                },

                { AchievementName.AchievementCarAirborne,
                    new AchievementNameDescriptionStruct (
                        "Airborne",
                        "Do a long jump in any car or mission"
                    )
                },

                { AchievementName.AchievementBeatEasyGhost1,
                    new AchievementNameDescriptionStruct (
                        "Contender (Bronze)",
                        "Beat a Bronze Ghost"
                    )
                },

                { AchievementName.AchievementBeatMediumGhost1,
                    new AchievementNameDescriptionStruct (
                        "Contender (Silver)",
                        "Beat a Silver Ghost"
                    )
                },

                { AchievementName.AchievementBeatExpertGhost1,
                    new AchievementNameDescriptionStruct (
                        "Contender (Gold)",
                        "Beat a Gold Ghost"
                    )
                }
    };

	/// <summary>
	/// Optional Inspector link. If it is left empty, the SlideList on the same GameObject is used.
	/// </summary>
	public SlideList list;
	public exSpriteFont achievementName;
	public exSpriteFont achievementDescription;

	// Use this for initialization
	void Start ()
	{
		if(list == null)
		{
			list = GetComponent<SlideList>();
		}

		if(list != null)
		{
			// The subscription is removed in OnDestroy.
			list.FocusChange += HandleListFocusChange;
		}

		// Fills the labels before any focus change has happened. The element index is made
		// non-negative with Mathf.Abs, so a CalculateCurrentElement result of -2 selects
		// elements[2].
		HandleListFocusChange(list.elements[Mathf.Abs(list.CalculateCurrentElement())]);
	}

	void OnDestroy()
	{
		if(list != null)
		{
			list.FocusChange -= HandleListFocusChange;
		}
	}

	void HandleListFocusChange (ListElement obj)
	{
		// Each list element must carry a ShowElementWithAchievement on itself or a child, because
		// that component supplies the achievement id to look up.
		AchievementName achievementName = obj.GetComponentInChildren<ShowElementWithAchievement>().achievementName;
		AchievementNameDescriptionStruct achievementNameDescriptionStruct;
		if(achievementToTitleAndDescriptionMap.TryGetValue(achievementName, out achievementNameDescriptionStruct))
		{
			this.achievementName.text = achievementNameDescriptionStruct.name.ToUpper();
			achievementDescription.text = achievementNameDescriptionStruct.description.ToUpper();
			this.achievementName.Commit();
			achievementDescription.Commit();
		}
		else
		{
			// An unlisted id blanks both labels, so no text from the previously focused
			// achievement remains.
			this.achievementName.text = String.Empty;
			achievementDescription.text = String.Empty;
			this.achievementName.Commit();
			achievementDescription.Commit();
		}
	}

	/// <summary>
	/// Lookup for other code, independent of any instance or list.
	/// </summary>
	public static AchievementNameDescriptionStruct GetAchievementNameDescriptionStruct(AchievementName achievement)
	{
		AchievementNameDescriptionStruct achievementNameDescriptionStruct;

		if(achievementToTitleAndDescriptionMap.TryGetValue(achievement, out achievementNameDescriptionStruct))
		{
			return achievementNameDescriptionStruct;
		}

		// For an unlisted id this returns a parameterless instance, which is indistinguishable
		// from a real entry unless IsAchievementValid is checked first.
		return new AchievementNameDescriptionStruct();
	}

	public static bool IsAchievementValid(AchievementName achievement)
	{
		return achievementToTitleAndDescriptionMap.ContainsKey(achievement);
	}
}
