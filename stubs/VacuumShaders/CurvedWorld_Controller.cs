// Stand-in for the curved-world shader's controller: it keeps the pivot and the bend that the
// game sets; nothing is rendered.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public Transform pivotPoint;
        Vector3 bend;

        public Vector3 GetBend()
        {
            return bend;
        }

        public void SetBend(Vector3 newBend)
        {
            bend = newBend;
        }
    }
}
