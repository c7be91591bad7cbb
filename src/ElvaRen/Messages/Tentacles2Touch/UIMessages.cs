/*
 * Message payloads that ask the UI to show dialogs and popups, or that report UI events. Dialog
 * messages carry localized text and, where there are buttons, Action callbacks paired with them;
 * the field-less structs carry nothing beyond their type.
 */
using System;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

namespace ElvaRen.Messages.Tentacles2Touch
{
		public struct UIMessages
		{
				public struct EggCracked : Message
				{
						public readonly ItemTypeEgg Egg;
						public readonly BaseReward Reward;

						public EggCracked(ItemTypeEgg egg, BaseReward reward)
						{
								Egg = egg;
								Reward = reward;
						}
				}

				public struct ShowChoiceDialouge : Message
				{
						public readonly LocalizedString Message;
						public readonly LocalizedString ChoiceA;
						public readonly LocalizedString ChoiceB;
						/// <summary>
						/// Each callback pairs with one choice: callbackA is stored with ChoiceA
						/// and callbackB with ChoiceB.
						/// </summary>
						public readonly Action ChoiceACallback;
						public readonly Action ChoiceBCallback;

						public ShowChoiceDialouge(LocalizedString message, LocalizedString choiceA, LocalizedString choiceB, Action callbackA, Action callbackB)
						{
								Message = message;
								ChoiceA = choiceA;
								ChoiceB = choiceB;
								ChoiceACallback = callbackA;
								ChoiceBCallback = callbackB;
						}
				}

				public struct ShowInfoDialouge : Message
				{
						public readonly LocalizedString Title;
						public readonly LocalizedString Message;
						public readonly LocalizedString ButtonText;
						public readonly bool IsFestive;
						public readonly Action Callback;

						/// <summary>
						/// Plain variant: Title stays null and IsFestive stays false.
						/// </summary>
						public ShowInfoDialouge(LocalizedString message, LocalizedString buttonText, Action callback)
						{
								Message = message;
								ButtonText = buttonText;
								Callback = callback;
								IsFestive = false;
								Title = null;
						}
				/// <summary>
				/// Titled variant, and the only constructor that sets IsFestive to true, so a
				/// titled info dialog built this way always counts as festive.
				/// </summary>
				public ShowInfoDialouge(LocalizedString title, LocalizedString message, LocalizedString buttonText, Action callback)
				{
						Message = message;
						ButtonText = buttonText;
						Callback = callback;
						Title = title;
						IsFestive = true;
				}
		}


				public struct ShowDailyLoginBonus : Message
				{
						/// <summary>
						/// Unlike the text fields, this count is writable, so a copy of the message
						/// can be changed after it is built.
						/// </summary>
						public int ReturningDays;
						public readonly LocalizedString Title;
						public readonly LocalizedString Message;
						public readonly LocalizedString ButtonText;
						
						public ShowDailyLoginBonus(LocalizedString title, LocalizedString message, LocalizedString buttonText, int returningDays)
						{
								Message = message;
								ButtonText = buttonText;
								Title = title;
								ReturningDays = returningDays;
						}
				}
				
				public struct ShowEggHatchHammerBonus : Message
				{
					/// <summary>
					/// Egg and Hammer are writable, unlike the three text fields below them.
					/// </summary>
					public ItemTypeEgg Egg;
					public ItemTypeHammer Hammer;
					public readonly LocalizedString Title;
					public readonly LocalizedString Message;
					public readonly LocalizedString ButtonText;
					
					public ShowEggHatchHammerBonus(LocalizedString title, LocalizedString message, LocalizedString buttonText, ItemTypeEgg egg, ItemTypeHammer hammer)
					{
						Message = message;
						ButtonText = buttonText;
						Title = title;
						Egg = egg;
						Hammer = hammer;
					}
				}

				/// <summary>
				/// The structs from here on carry no data, so sending one is the whole signal.
				/// </summary>
				public struct ForfeitRevive : Message
				{
				}

				public struct FriendsEggCracked : Message
				{
				}

				public struct GlobalTransitionDone : Message
				{
				}

				public struct HideLoadingIndicator : Message
				{
				}

				public struct OnEnterPitstopMainMenu : Message
				{
				}

				public struct OnPitStopMenuFullyOpened : Message
				{
				}

				public struct OnShopShuffleDone : Message
				{
				}

				public struct OpenBuyGold : Message
				{
				}

				public struct ReviveDuringLimbo : Message
				{
				}

				public struct ShowLoadingIndicator : Message
				{
				}

				public struct UpdateFriendsEggs : Message
				{
				}
		}
}
