using UnityEngine;

namespace ProjectBB
{
    ///<summary> 페이스북 메니저 </summary>
    public class FBManager : MonoBehaviour {
    }
}
