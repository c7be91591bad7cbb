/*
 * Declares ShowTutorial and CloseTutorial, each of which carries one LocalizedString. They sit in
 * the ElvaRen.Tentacles2Touch namespace, not in ElvaRen.Messages.Tentacles2Touch.
 */
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

namespace ElvaRen.Tentacles2Touch
{
	public struct TutorialMessages
	{
		public struct CloseTutorial : Message
		{
			public readonly LocalizedString Message;

			public CloseTutorial(LocalizedString message)
			{
				Message = message;
			}
		}

		public struct ShowTutorial : Message
		{
			public readonly LocalizedString Message;

			public ShowTutorial(LocalizedString message)
			{
				Message = message;
			}
		}
	}
}
