/*
 * Collects string constants for other code to compare against by name. As const fields they are
 * read through the type, so no instance of this MonoBehaviour is needed.
 */
using UnityEngine;
public class TagManager : MonoBehaviour 
{
    public const string LinkSign = "LinkSign";
    public const string PinjieTool = "PinjieTool";
    public const string Car = "Car";
    public const string Wheel = "Wheel";
    public const string rope2D = "rope2D";
    public const string AirFan = "AirFan";
    public const string ToughCar = "ToughCar";
    public const string SpwanSoil = "SpwanSoil";
    public const string StopSpwanSoil= "StopSpwanSoil";
    public const string SoilGround = "SoilGround";
    public const string LidiTool = "LidiTool";
    public const string UnderGroundTool = "UnderGroundTool";
    public const string SoilRange = "SoilRange";
    public const string SeedTexture = "SeedTexture";
    public const string Grow = "Grow";
    public const string PlaneLoading = "PlaneLoading";
    public const string Star = "Star";
    public const string GetSeed = "GetSeed";
    public const string OldSeed = "OldSeed";
    public const string DownSoil = "DownSoil";
    public const string Animal = "Animal";
    /// <summary>
    /// The value "Plane" differs in case from the member name; exact string comparisons see only
    /// the value.
    /// </summary>
    public const string plane= "Plane";
}
