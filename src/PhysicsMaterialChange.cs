/*
 * Enables the Ferr2D path terrain on start according to the saved land state. Waste and harvest
 * first clear its 2D physics material, Already and Pesticide keep it, and any other state leaves
 * the component untouched.
 */
using UnityEngine;

public class PhysicsMaterialChange : MonoBehaviour
{
    public PhysicsMaterial2D Mate2D;
    Ferr2DT_PathTerrain ferr2d;
    void Start()
    {        
        ferr2d = GetComponent<Ferr2DT_PathTerrain>();
        switch (App.MgrData.landState)
        {
            case LandState.Waste:
                TerrainMaterialChange();
                break;
            case LandState.Already:
                ferr2d.enabled = true;
                break;
            case LandState.Pesticide:
                ferr2d.enabled = true;
                break;
            case LandState.harvest:
                TerrainMaterialChange();
                break;
            default:

                break;
        }             
    }

   

    void TerrainMaterialChange()
    {
       ferr2d.physicsMaterial2D = null;
       ferr2d.enabled = true;        
    }
}
