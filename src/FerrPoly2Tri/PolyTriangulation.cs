/*
 * Enums for point orientation, triangulation algorithm and constraint mode used by the
 * triangulator.
 */
namespace FerrPoly2Tri {
	public enum Orientation { CW, CCW, Collinear }
	public enum TriangulationAlgorithm {
		DTSweep,
	}

	public enum TriangulationMode {
		Unconstrained,
		Constrained,
		Polygon,
	}
}
