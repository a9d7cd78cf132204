/*
 * Listens for the drop-navbar event only while enabled and, one second after each event, fires the
 * Dropdown trigger on this object's Animator.
 */
using System.Collections;
using UnityEngine;

public class Navbar : MonoBehaviour
{
  private void OnEnable()
  {
    Events.Instance.AddListener<OnDropNavbarDownEvent>(HandleOnDropNavbarDown);
  }

  private void OnDisable()
  {
    Events.Instance.RemoveListener<OnDropNavbarDownEvent>(HandleOnDropNavbarDown);
  }

  private void HandleOnDropNavbarDown(OnDropNavbarDownEvent e)
  {
    StartCoroutine(DropNavbarDown(1));
  }

  IEnumerator DropNavbarDown(float delay = 0)
  {
    yield return new WaitForSeconds(delay);
    GetComponent<Animator>().SetTrigger("Dropdown");
  }
}
