/*
 * An empty MonoBehaviour base type that NewUI_Container derives from.
 */
using UnityEngine;

public class NewUI_Object : MonoBehaviour
{
}
