/*
 * Declares a MonoBehaviour subclass that adds no members.
 */
using UnityEngine;

namespace SolsaVex {
    public class SystemBehaviour : MonoBehaviour {
    }
}
