/*
 * Message structs about the pointer cursor, the mouse hovering over a creature and which input
 * scheme is active, sent and received through MessageSystem.
 */
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;

namespace ElvaRen.Messages.Tentacles2Touch{
	public struct MouseKeyboardMessages{
		
		/// <summary>
		/// Carries the cursor picture to show; TouchVSMouseHandler sends and handles it.
		/// </summary>
		public struct SetPointerCursor : Message{
			
			public enum CursorType{Menu, ShootTentacle, ShootClaw}
			
			public CursorType Cursor;
			
			public SetPointerCursor(CursorType cursor)
			{
				this.Cursor = cursor;
			}
		}

		public struct MenuCursorOff : Message
		{
		}

		public struct MenuCursorOn : Message
		{
		}

		public struct MouseOverCreatureOff : Message
		{
		}

		public struct MouseOverCreatureOn : Message
		{
		}

		/// <summary>
		/// Sent only when the active scheme actually changes.
		/// </summary>
		public struct SwitchedToMouseAndKeyboardInput : Message
		{
		}

		public struct SwitchedToTouchInput : Message
		{
		}
	}
}
