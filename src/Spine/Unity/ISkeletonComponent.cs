using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// Interface for Unity components that hold and render a Spine.Skeleton.
	/// </summary>
	public interface ISkeletonComponent {
		/// <summary>
		/// Matches ISkeletonDataAssetComponent's member, so one property can serve both.
		/// </summary>
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}
}
