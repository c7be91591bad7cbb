/*
 * Camera message types, grouped in one holder struct; the data-free ones carry nothing but their
 * type. Fields are readonly and set only by constructors, so a message is fixed once built.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Tentacles2Touch
{
	public struct CameraMessages
	{
		public struct ChangeToDefaultCamController : Message
		{
		}

		public struct DisableCamera : Message
		{
		}

		public struct EnableCamera : Message
		{
		}

		public struct LockCamController : Message
		{
			public readonly UnityEngine.Object LockObject;

			public LockCamController(UnityEngine.Object lockObject)
			{
				LockObject = lockObject;
			}
		}

		public struct SetCamController : Message
		{
			/// <summary>
			/// A default value of this struct leaves CameraController null.
			/// </summary>
			public readonly BaseCameraController CameraController;
			public readonly UnityEngine.Object LockObject;

			/// <summary>
			/// lockObject defaults to null, so a controller can be set without one.
			/// </summary>
			public SetCamController(BaseCameraController cameraController, UnityEngine.Object lockObject = null)
			{
				CameraController = cameraController;
				LockObject = lockObject;
			}
		}

		public struct SetCameraAngle : Message
		{
			public readonly int AngleIndex;

			public SetCameraAngle(int angleIndex)
			{
				AngleIndex = angleIndex;
			}
		}

		public struct UnlockCamController : Message
		{
		}
	}
}
