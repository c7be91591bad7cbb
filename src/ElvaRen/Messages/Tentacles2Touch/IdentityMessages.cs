/*
 * Identity and save game message types. AskOverwriteSaveGame and ReplyOverwriteSaveGame both carry
 * a Person, and the reply adds the Overwrite flag; IdentityInitDone carries whether this was the
 * first login.
 */
using Assets.Code.Framework.Social;
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct IdentityMessages
	{
		public struct AskOverwriteSaveGame : Message
		{
			public readonly Person Me;

			public AskOverwriteSaveGame(Person me)
			{
				Me = me;
			}
		}

		public struct IdentityConflict : Message
		{
		}

		public struct IdentityInitDone : Message
		{
			public readonly bool FirstTimeLogin;

			public IdentityInitDone(bool firstTimeLogin)
			{
				FirstTimeLogin = firstTimeLogin;
			}
		}

		public struct LiftLoginDone : Message
		{
		}

		public struct ReplyOverwriteSaveGame : Message
		{
			public readonly Person Me;
			public readonly bool Overwrite;

			public ReplyOverwriteSaveGame(Person me, bool overwrite)
			{
				Me = me;
				Overwrite = overwrite;
			}
		}
	}
}
