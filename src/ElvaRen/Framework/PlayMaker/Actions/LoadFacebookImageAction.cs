/*
 * Points a FacebookImageController at the person for a friend ID. On entry it looks the person up
 * with Person.GetPerson and assigns the result to the controller's Person. It logs an error when
 * no target object is set, then finishes.
 */
namespace ElvaRen.Framework.PlayMaker.Actions
{
    using Assets.Code.Framework.Social;

    using HutongGames.PlayMaker;

    /// <summary>
    /// The load facebook image action.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class LoadFacebookImageAction : FsmStateAction
    {
        public FsmString FriendID;

        /// <summary>
        /// The CheckForComponent attribute makes the editor expect a FacebookImageController on the
        /// assigned object.
        /// </summary>
        [CheckForComponent(typeof(FacebookImageController))]
        public FsmGameObject ImageController;

        public override void Reset()
        {
            this.FriendID = null;
            this.ImageController = null;
        }

        public override void OnEnter()
        {
            if (this.ImageController.Value != null)
            {
                var controller = this.ImageController.Value.GetComponent<FacebookImageController>();
                controller.Person = Person.GetPerson(this.FriendID.Value);
            }
            else
            {
                this.LogError("ImageController was null");
            }

            this.Finish();
        }
    }
}
