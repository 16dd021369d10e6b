/*
 * Declares an empty MonoBehaviour that has no fields and no behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Assets.Scripts.MyNamespace;
using Assets.Scripts.MyNamespace.MyEnumNamespace;
using DG.Tweening.Core;
public class Tamhum_Gogo_cha : MonoBehaviour {

}
