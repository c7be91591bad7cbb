/*
 * A resource-loaded singleton that moves itself into the permanent framework folder on Awake and
 * caches ScoreSettings from ItemEffectManager. On each LemmyDeath it grants CoinsOnDeath gold
 * through an AddGold message. OnDestroy unregisters that handler.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using System;
using UnityEngine;
using ElvaRen.FFWD;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using Object = System.Object;
using Assets.Code.Framework.Social;


namespace ElvaRen.Tentacles2Touch
{
    public class UpgradeHandler : MonoRSCSingleton<UpgradeHandler, UpgradeHandler.Creator>
    {


        protected override void Awake()
        {
            base.Awake();
            OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);

            MessageSystem.Register<LemmyDeath>(LemmyDeath, gameObject);
            scoreSettings = MonoRSCSingleton<ItemEffectManager, ItemEffectManager.Creator>.Instance.GetSettings<ScoreSettings>();
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            MessageSystem.UnRegister<LemmyDeath>(LemmyDeath);
        }

        void LemmyDeath(LemmyDeath message)
        {
            // A CoinsOnDeath value of zero or less sends no AddGold message.
            if (scoreSettings.CoinsOnDeath > 0)
            {
                MessageSystem.Send(new AddGold(scoreSettings.CoinsOnDeath, false));
            }
        }


        public struct Creator : SingletonCreator
        {
            string SingletonCreator.ResourcePath
            {
                // The path Creator supplies for loading the singleton's resource.
                get { return "Core/RSC_UpgradeHandler"; }
            }
        }

        private ScoreSettings scoreSettings;

    }

}
