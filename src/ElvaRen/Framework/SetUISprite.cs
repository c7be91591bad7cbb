/*
 * Copies atlas, sprite name and color from an AtlasIcon onto a UISprite, one field at a time, and
 * finishes. When either input is missing, the sprite is left as it was.
 */
namespace ElvaRen.Framework
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The set ui sprite.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class SetUISprite : FsmStateAction
    {
        [RequiredField]
        public FsmObject AtlasSprite;

        [RequiredField]
        [CheckForComponent(typeof(UISprite))]
        public FsmGameObject UISprite;

        public override void OnEnter()
        {
            if (this.AtlasSprite.Value == null || this.UISprite.Value == null)
            {
                this.Finish();
                return;
            }

            var sprite = this.UISprite.Value.GetComponent<UISprite>();
            // Any FsmObject may be assigned here; a value that is not an AtlasIcon casts to null,
            // and the copy is skipped.
            var atlasSprite = this.AtlasSprite.Value as AtlasIcon;

            if (sprite != null && atlasSprite != null)
            {
                sprite.atlas = atlasSprite.Atlas;
                sprite.spriteName = atlasSprite.SpriteName;
                sprite.color = atlasSprite.Color;
            }

            this.Finish();
        }
    }
}
