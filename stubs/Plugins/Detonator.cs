// Stand-in for the Detonator explosion-effect plug-in: Explode() logs the explosion and draws nothing.
using UnityEngine;

public class Detonator : MonoBehaviour
{
    public void Explode() { Debug.Log("Detonator: " + name + " exploded"); }
}
