// Stand-in for the engine's standard water effect (a renderer part); UtilityGameObject removes it at low quality.
using UnityEngine;

public class WaterSimple : MonoBehaviour
{
}
