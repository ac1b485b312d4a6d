// Stand-in for the star-effect asset (starFxController): no member is called, so it holds nothing.
using UnityEngine;

public class starFxController : MonoBehaviour
{
}
