// Stand-in for 2D Toolkit's tk2dUIMask: inert, it hides nothing; its transform's scale is its size.
using UnityEngine;

public class tk2dUIMask : MonoBehaviour
{
}
