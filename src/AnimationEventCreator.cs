using UnityEngine;

//To run this script:
//1. Attach this script to any game object.
//2. In the inspector for the game object that you attached this script to, set the clip name and fill in the 'Animation Events' entries.
//3. Run your scene.



//List of fields that must be filled in:
//1. clipName - This field accepts a single string. It must be the animation clip's exact name.
//2. eventName - This field accepts a single string. Must be a function name that will receive the animation event.
//3. eventStringParameter - This optional field accepts a single string as well. This will be received by the eventName function.
//4. time - This field accepts a single float. The time at which the event fires during the animation clip.

//Information
//you can still use this script with an attached animation component. 
//When you enter play mode the animation component will be automatically populated with animation events. The final animation clip wont change in the editor. 
//You can disable the AnimationEventCreator script if you don't wish to recreate the animation event maker every time you play the game in the editor.

[RequireComponent(typeof(Animation))] //requires an animation component
public class AnimationEventCreator : MonoBehaviour {
	public string clipName;
	public AnimationEventEntry[] animationEvents;

	/// <summary>
	/// Null entries are skipped; animationEvents itself must not be null.
	/// </summary>
	void Start () {
		//looks through all the animation event entries and sends them to be setup
		for (int i = 0; i < animationEvents.Length; i ++) {
			if (animationEvents[i] != null) {
				AddAnimationEvent(animationEvents[i]);
			}
		}
	}

	//converts the entry into proper values and sends those values to the manual creator
	AnimationEvent AddAnimationEvent(AnimationEventEntry eventEntry) {

		// If no clip has this name, aClip is null and AddEvent throws.
		AnimationClip aClip = GetComponent<Animation>().GetClip(clipName);

		// RequireReceiver makes Unity log an error when the event fires on an object without a
		// method named eventName.
		return AddAnimationEvent(eventEntry.eventName, eventEntry.eventStringParameter, aClip, eventEntry.time, SendMessageOptions.RequireReceiver);
	}


	//Manual Animation Event addition functions.
	//The manual creator will automatically add an animation event for you.
	//this animation event will be added when you run your game
	//What do I put into the SendMessageOptions?
	//put: SendMessageOptions.DontRequireReceiver to not require receiving from the target object
	//put: SendMessageOptions.RequireReceiver to require receiving events
	public static AnimationEvent AddAnimationEventOnFrame(string eventName, object valueObject, AnimationClip clip, int frame, SendMessageOptions sendMessageOptions) {
		//Converts the frame to time that is required by the animation event struct
		float tENFrameTime = frame / clip.frameRate;
		// Example: frame 15 at 30 fps gives 0.5 seconds. The division is in float because
		// frameRate is a float.
		return AddAnimationEvent(eventName, valueObject, clip, tENFrameTime, sendMessageOptions);
	}



	public static AnimationEvent AddAnimationEvent(string eventName, object valueObject, AnimationClip clip, float time ,SendMessageOptions sendMessageOptions) {
		//create an animation event
		AnimationEvent animationEvent = new AnimationEvent();
		animationEvent.functionName = eventName;

		animationEvent.time = time;

		//this finds the right type for the value object
		//the object will be automatically cast and put into the right value type here
		if(valueObject is string) {
			animationEvent.stringParameter = (string)valueObject;
		} 
		else if (valueObject is float) {
			animationEvent.floatParameter = (float)valueObject;
		}
		else if (valueObject is int) {
			animationEvent.intParameter = (int)valueObject;
		}
		else if (valueObject is Object) {
			animationEvent.objectReferenceParameter = (Object)valueObject;
		}

		animationEvent.messageOptions = sendMessageOptions;

		//Finally adds the animation event to the clip.
		clip.AddEvent(animationEvent);
		return animationEvent;
	}
}

//This is a class that only contains valid fields to use for the animation event fields.
[System.Serializable]
public class AnimationEventEntry
{
	public string eventName;
	public string eventStringParameter;
	public float time;

}
