/*
 * Serializable enum of object kinds; None is 0, so default values read as None.
 */
using System;

namespace Dalvinix.InspectorNavigator {
	[Serializable]
	public enum ObjectType {
		None,
		Asset,
		Instance,
		Folder,
		Scene,
		ProjectSettings,
		TextAssets,
		InspectorBreadcrumbs,
		AssetStoreAssetInspector
	}
}
