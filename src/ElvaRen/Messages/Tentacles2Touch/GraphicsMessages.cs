/*
 * Display message types: AspectRatioChanged carries a ratio as a float; FocusGained, FocusLost and
 * ResolutionChanged carry nothing.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct GraphicsMessages
	{
		public struct AspectRatioChanged : Message
		{
			public readonly float AspectRatio;

			public AspectRatioChanged(float aspectRatio)
			{
				AspectRatio = aspectRatio;
			}
		}

		public struct FocusGained : Message
		{
		}

		public struct FocusLost : Message
		{
		}

		public struct ResolutionChanged : Message
		{
		}
	}
}
