// Stand-in for the HBAO ambient occlusion package: its post-processing component.
using UnityEngine.Rendering;

namespace HorizonBasedAmbientOcclusion.Universal {
    public class HBAO : VolumeComponent { }
}
