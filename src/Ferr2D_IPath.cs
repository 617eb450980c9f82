/*
 * Single-method contract: Build, with a flag asking for a full rebuild.
 */
using UnityEngine;

public interface Ferr2D_IPath {
	void Build(bool aFullRebuild);
}
