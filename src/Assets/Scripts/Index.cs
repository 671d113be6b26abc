/*
 * Marks a point the line can touch, with its position number indx, its displayed letter and a
 * Checked flag that Linea sets on the first touch.
 */
using UnityEngine;

public class Index : MonoBehaviour
{
    public int indx;
    [SerializeField] private string character;

    public string Letter { get { return character; } }

    public bool Checked;

    /// <summary>
    /// Gives the previous position number, kept at 1 for the first: indx 3 gives 2, indx 1 gives 1.
    /// </summary>
    public int PrevIndx
    {
        get
        {
            if(indx == 1)
            {
                return 1;
            }

            return indx - 1;
        }
    }
}
