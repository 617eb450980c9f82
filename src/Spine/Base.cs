/*
 * Spine enums. TransformMode is a Flags enum: OnlyTranslation (7) combines NoRotationOrReflection
 * (1) and NoScaleOrReflection (6).
 */
using System;

namespace Spine {
	[Flags]
	public enum TransformMode {
		Normal = 0,
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6
	}

	public enum MixPose {
		Setup,
		Current,
		CurrentLayered,
	}

	public enum MixDirection {
		In,
		Out,
	}
}
