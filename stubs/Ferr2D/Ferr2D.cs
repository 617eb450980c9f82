// Stand-in for Ferr2D terrain: the path terrain's enabled flag and physics material, and the
// painter interface that src/Ferr names.
using UnityEngine;

public class Ferr2DT_PathTerrain : MonoBehaviour
{
    public PhysicsMaterial2D physicsMaterial2D;
}

namespace Ferr
{
    public interface IBlendPaintType { }
}
