using UnityEngine;

namespace Spine.Unity {
	public delegate void MeshGeneratorDelegate (Spine.Unity.MeshGeneratorBuffers buffers);

	/// <summary>
	/// MeshGeneratorBuffers does not own or manage the lifecycle of its buffer contents.
	/// MeshGenerator reallocates buffers and outside code must reassign them to refresh.
	/// </summary>
	public struct MeshGeneratorBuffers {
		public int vertexCount;
		/// <summary>
		/// Arrays are references: after MeshGenerator reallocates, a stored array still points at
		/// the old one.
		/// </summary>
		public Vector3[] vertexBuffer;
		public Vector2[] uvBuffer;
		public Color32[] colorBuffer;
		public MeshGenerator meshGenerator;
	}
}
