/*
 * Contract exposing a Mesh and MeshFilter, plus a Build call taking a full-build flag.
 */
using UnityEngine;

namespace Ferr {
	public interface IProceduralMesh {
		Mesh         MeshData  { get; }
		MeshFilter   MeshFilter{ get; }
		void Build(bool aFullBuild);
	}
}
