using UnityEngine;

/// <summary>
/// What one scene hands to the next: the chosen plot's state, weather and scene, the tool, plane
/// and seed.
/// </summary>
public class MgrData : MonoBehaviour
{
    public LandState landState = LandState.Waste;
    public WheaterType wheater;
    public string SceneName = string.Empty;
    public string ToolName = string.Empty;
    public string PlaneName = string.Empty;
    public string SeedName = string.Empty;
}
