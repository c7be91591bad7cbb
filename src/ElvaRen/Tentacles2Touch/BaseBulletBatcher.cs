/*
 * Runs one Update for all batched bullets, passing each the same deltaTime and the Lemmy position
 * read once this frame.
 */
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
    public class BaseBulletBatcher : BatchUpdater<BaseBulletBatcher, BaseBullet>
    {
        public void Update()
        {
            float deltaTime = Time.deltaTime;
            var lemmyTransform = Lemmy.Instance.transform;
            var lemmyPosition = lemmyTransform.position;
            // count is read once, so the loop covers the bullets batched when it starts.
            for (i = 0, count = batched.Count; i < count; i++)
            {
                batched[i].BatchUpdate(deltaTime, ref lemmyPosition);
            }
        }
    }
}
