/*
 * Shows the one step object at the given index and hides the others; an index outside the array
 * hides them all.
 */
using UnityEngine;

public class TutorialMap : MonoBehaviour
{
    public static TutorialMap instance;

    public GameObject[] steps;

    void Awake()
    {
        instance = this;
    }

    public void SetStep(int step)
    {
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i].SetActive(i == step);
        }
    }
}
