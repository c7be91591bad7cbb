/*
 * Applies an AtlasIcon asset to a UISprite when the state is entered, or clears the sprite name
 * when no icon is given, then finishes.
 */
namespace ElvaRen.Framework
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The set atlas sprite.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class SetAtlasSprite : FsmStateAction
    {
        [RequiredField]
        [ObjectType(typeof(AtlasIcon))]
        public FsmObject AtlasSprite;

        [RequiredField]
        [CheckForComponent(typeof(UISprite))]
        public FsmGameObject UISprite;

        public override void OnEnter()
        {
            // A null icon blanks the sprite by setting spriteName to null. Each lookup is guarded
            // because the target may also be unset.
            if (this.AtlasSprite.Value == null)
            {
                if (this.UISprite.Value != null)
                {
                    var sprite = this.UISprite.Value.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        sprite.spriteName = null;
                    }
                }
            }
            else
            {
                var sprite = this.UISprite.Value.GetComponent<UISprite>();
                // The as cast yields null for any assigned object that is not an AtlasIcon, and
                // the sprite is then left unchanged.
                var atlasSprite = this.AtlasSprite.Value as AtlasIcon;

                if (sprite != null && atlasSprite != null)
                {
                    atlasSprite.SetOnSprite(sprite);
                }
            }

            this.Finish();
        }
    }
}
