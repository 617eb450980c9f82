using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// Interface  for Unity components that use a SkeletonDataAsset.
	/// </summary>
	public interface ISkeletonDataAssetComponent {
		/// <summary>
		/// Declared the same way in ISkeletonComponent, so a class can implement both with one
		/// property.
		/// </summary>
		SkeletonDataAsset SkeletonDataAsset { get; }
	}
}
