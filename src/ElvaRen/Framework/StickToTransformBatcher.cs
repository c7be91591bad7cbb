/*
 * Drives every batched StickToTransform from one component, calling DoUpdate in Update, LateUpdate
 * or FixedUpdate according to each entry's flags; an entry with several flags set updates once in
 * each matching loop.
 */
using UnityEngine ;


namespace ElvaRen.Framework {
	public class StickToTransformBatcher: BatchUpdater<StickToTransformBatcher, StickToTransform>
	{

		public StickToTransformBatcher()
		{

		}

		#region Unity callbacks 	
		protected override void Awake ()
		{
			base.Awake();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		private void Update()
		{
			count = batched.Count;
			// count is read once per pass, so entries added during the loop wait for the next
			// pass.
			for (i = 0; i < count; i++)
			{
				StickToTransform tran = batched[i];
				if (tran.useUpdate) {
					tran.DoUpdate();
				}
			}
		}
		
		private void LateUpdate()
		{
			count = batched.Count;
			for (i = 0; i < count; i++)
			{
				StickToTransform tran = batched[i];
				if (tran.useLateUpdate) {
					tran.DoUpdate();
				}
			}
		}
		
		private void FixedUpdate()
		{
			count = batched.Count;
			for (i = 0; i < count; i++)
			{
				StickToTransform tran = batched[i];
				if (tran.useFixedUpdate) {
					tran.DoUpdate();
				}
			}
		}
		#endregion
	}
}
