/*
 * Subscribes the owning FSM to one social, cloud-save or commerce message, selected by ReadOnly,
 * and finishes straight away. Each handler then turns a delivered message into two FSM events: a
 * fixed-name event matching the enum value, followed by the configurable OnMessage. Both
 * cloud-save result options listen to the same CloudSaveResult message and filter on its Success
 * flag. Both connection options share one handler that checks the account network.
 */
namespace ElvaRen.Framework.PlayMaker
{
    using System;

    using Assets.Code.Framework.Social;

    using HutongGames.PlayMaker;

    using static ElvaRen.Messages.CommerceMessages;
    using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;

    /// <summary>
    /// The register for messages.
    /// </summary>
    public class RegisterForSocialMessages : FsmStateAction
    {
        /// <summary>
        /// Each value's name is also the event name its handler sends by string.
        /// </summary>
        public enum Messages
        {
            ConnectedToFacebook,

            ConnectedToXBoxLive,

            Disconnected,

            AchievementsLoaded,

            ReloadAchievements,

            FetchCloudSaveDone,

            CloudSaveBegin,

            CloudSaveResult_Succeed,

            CloudSaveResult_Fail,

            AfterReceivedInAppData,

            VaultChanged
        }

        /// <summary>
        /// The chosen message. It is read when registering and, for connections, again inside
        /// Connected to decide which named event to send.
        /// </summary>
        public Messages ReadOnly;

        /// <summary>
        /// A generic event sent after the named one by every handler. The cloud-save result
        /// handlers send it only when their Success check passes, while Connected sends it for any
        /// network.
        /// </summary>
        public FsmEvent OnMessage;

        public override void OnEnter()
        {
            switch (this.ReadOnly)
                {
                case Messages.ConnectedToFacebook:
                    {
                        MessageSystem.Register<ConnectionSucceeded>(this.Connected, this.Fsm.GameObject);
                        break;
                    }

                // Both connection options register the same handler for ConnectionSucceeded;
                // Connected tells them apart later by network and ReadOnly.
                case Messages.ConnectedToXBoxLive:
                    {
                        MessageSystem.Register<ConnectionSucceeded>(this.Connected, this.Fsm.GameObject);
                        break;
                    }

                case Messages.Disconnected:
                    {
                        MessageSystem.Register<Disconnected>(this.Disconnected, this.Fsm.GameObject);
                        break;
                    }

                case Messages.AchievementsLoaded:
                    {
                        MessageSystem.Register<AchievementsLoaded>(this.AchievementsLoaded, this.Fsm.GameObject);
                        break;
                    }

                case Messages.ReloadAchievements:
                    {
                        MessageSystem.Register<OnReloadAchievements>(this.ReloadAchievements, this.Fsm.GameObject);
                        break;
                    }

                case Messages.FetchCloudSaveDone:
                    {
                        MessageSystem.Register<FetchCloudSaveFlowComplete>(this.FetchCloudSaveDone, this.Fsm.GameObject);
                        break;
                    }

                case Messages.CloudSaveBegin:
                    {
                        MessageSystem.Register<CloudSaveBegin>(this.OnCloudSaveBegin, this.Fsm.GameObject);
                        break;
                    }

                // Success and failure both subscribe to CloudSaveResult; each option's handler
                // ignores messages with the other outcome.
                case Messages.CloudSaveResult_Succeed:
                    {
                        MessageSystem.Register<CloudSaveResult>(this.OnCloudSaveResult_Succeed, this.Fsm.GameObject);
                        break;
                    }

                case Messages.CloudSaveResult_Fail:
                    {
                        MessageSystem.Register<CloudSaveResult>(this.OnCloudSaveResult_Fail, this.Fsm.GameObject);
                        break;
                    }

                case Messages.AfterReceivedInAppData:
                    {
                        MessageSystem.Register<AfterReceivedInAppData>(this.AfterReceivedInAppData, this.Fsm.GameObject);
                        break;
                    }

                case Messages.VaultChanged:
                    {
                        MessageSystem.Register<VaultChanged>(this.VaultChanged, this.Fsm.GameObject);
                        break;
                    }
                
                default:
                    // Enum values without a case throw ArgumentOutOfRangeException, so the action
                    // never reaches Finish for them.
                    throw new ArgumentOutOfRangeException();
            }

            this.Finish();
        }

        private void VaultChanged(VaultChanged obj)
        {
            // The fixed name, sent first, must exist as an event in the FSM to cause a transition;
            // OnMessage follows either way.
            this.Fsm.Event("VaultChanged");
            this.Fsm.Event(this.OnMessage);
        }

        private void AfterReceivedInAppData(AfterReceivedInAppData message)
        {
            this.Fsm.Event("AfterReceivedInAppData");
            this.Fsm.Event(this.OnMessage);
        }

        private void OnCloudSaveResult_Succeed(CloudSaveResult message)
        {
            // Example: with ReadOnly set to CloudSaveResult_Succeed, a CloudSaveResult whose
            // Success is false causes no event at all.
            if (message.Success)
            {
                this.Fsm.Event("CloudSaveResult_Succeed");
                this.Fsm.Event(this.OnMessage);
            }
        }

        private void OnCloudSaveResult_Fail(CloudSaveResult message)
        {
            if (!message.Success)
            {
                this.Fsm.Event("CloudSaveResult_Fail");
                this.Fsm.Event(this.OnMessage);
            }
        }

        private void OnCloudSaveBegin(CloudSaveBegin message)
        {
            this.Fsm.Event("CloudSaveBegin");
            this.Fsm.Event(this.OnMessage);
        }

        private void FetchCloudSaveDone(FetchCloudSaveFlowComplete message)
        {
            this.Fsm.Event("FetchCloudSaveDone");
            this.Fsm.Event(this.OnMessage);
        }

        private void ReloadAchievements(OnReloadAchievements message)
        {
            this.Fsm.Event("ReloadAchievements"); // need this to immidiately refresh page if necessary
            this.Fsm.Event(this.OnMessage);
        }

        private void Disconnected(Disconnected message)
        {
            this.Fsm.Event("Disconnected");
            this.Fsm.Event(this.OnMessage);
        }

        private void AchievementsLoaded(AchievementsLoaded message)
        {
            this.Fsm.Event("AchievementsLoaded");
            this.Fsm.Event(this.OnMessage);
        }

        private void Connected(ConnectionSucceeded message)
        {
            // Any network other than Facebook is treated as the Xbox Live case.
            if (message.Me.Network == SocialAccount.Facebook)
            {
                // The ReadOnly check stops a Facebook connection from firing "ConnectedToFacebook"
                // in an action set up for Xbox Live, and the reverse below.
                if (this.ReadOnly == Messages.ConnectedToFacebook)
                {
                    this.Fsm.Event("ConnectedToFacebook");
                }
            }
            else
            {
                if (this.ReadOnly == Messages.ConnectedToXBoxLive)
                {
                    this.Fsm.Event("ConnectedToXBoxLive");
                }
            }

            // OnMessage is sent even when neither named event fired, for example on a Facebook
            // connection in an action set to ConnectedToXBoxLive.
            this.Fsm.Event(this.OnMessage);
        }
    }
}
