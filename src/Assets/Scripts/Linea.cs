/*
 * Builds the drawn line point by point and classifies each touch on an Index. The CircleCollider2D
 * offset follows the newest point, so triggers fire where the pen tip is. Each trigger entry
 * appends one row to all four PlayerData lists together, so their lengths stay equal. The
 * per-touch timer starts when drawing starts, stops at each touch and starts again when the tip
 * leaves a collider.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class Linea : MonoBehaviour
{
    LineRenderer drawer;
    CircleCollider2D col;

    private Stopwatch timer = new Stopwatch();

    [HideInInspector] private List<Vector2> points;
    [HideInInspector] private Vector2 lastPoint;

    /// <summary>
    /// prev is the indx of the last touched Index and expected is prev + 1; both start at 0.
    /// </summary>
    private int prev = 0;
    private int expected = 0;
    private Index actual = null;

    [HideInInspector] private int i;

    private void Awake()
    {
        drawer = GetComponent<LineRenderer>();
        col = GetComponent<CircleCollider2D>();
    } 

    public void DrawLine(Vector2 mousePos)
    {
        if(points == null)
        {
            points = new List<Vector2>();
            DrawPoint(mousePos);
            return;
        }

        // Points closer than 0.05 world units to the last one are skipped, which keeps the
        // LineRenderer from growing on every frame.
        if (Vector2.Distance(lastPoint, mousePos) >= .05f)
        {
            DrawPoint(mousePos);
        }
    }

    private void DrawPoint(Vector2 punto)
    {
        // Calling Start on a running Stopwatch has no effect, so this only resumes timing after a
        // touch has reset it.
        timer.Start();

        points.Add(punto);

        drawer.positionCount = points.Count;
        // Moving the collider to the new point makes only the tip trigger Index colliders.
        col.offset = punto;
        drawer.SetPosition(points.Count - 1, punto);

        lastPoint = punto;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.TryGetComponent<Index>(out actual))
        {
            if (!actual.Checked)
            {
                actual.Checked = true;

                // Only the first touch counts as the start, and only if it lands on index 1; a
                // first touch elsewhere has expected 0 and falls into the error branch, unless
                // that index's indx is 0.
                if (prev == 0 && actual.indx == 1)
                {
                    print("Inicio");
                    timer.Stop();

                    PlayerData.hits.Add("Inicio");
                    PlayerData.errors.Add("-");
                    PlayerData.intrusion.Add("-");
                    PlayerData.times.Add($"{timer.Elapsed:mm\\:ss\\.ff}");
                    timer.Reset();
                }
                else if (actual.indx.Equals(expected))
                {
                    print("Acierto");
                    timer.Stop();

                    // Example: going from index 2 to index 3 with letter "C" records "2AC".
                    PlayerData.hits.Add(prev.ToString() + 'A' + actual.Letter);
                    PlayerData.errors.Add("-");
                    PlayerData.intrusion.Add("-");
                    PlayerData.times.Add($"{timer.Elapsed:mm\\:ss\\.ff}");
                    timer.Reset();
                }
                else
                {
                    print("Error");
                    timer.Stop();

                    // Example: after index 2, touching index 5 with letter "E" records "2E:E".
                    PlayerData.errors.Add(prev.ToString() + 'E' + ':' + actual.Letter);
                    PlayerData.hits.Add("-");
                    PlayerData.intrusion.Add("-");
                    PlayerData.times.Add($"{timer.Elapsed:mm\\:ss\\.ff}");
                    timer.Reset();
                }
            }
            else
            {
                // A second touch on an Index already marked Checked counts as an intrusion, such
                // as "I:B".
                print("Intrusion");
                timer.Stop();

                PlayerData.intrusion.Add("I:" + actual.Letter);
                PlayerData.errors.Add("-");
                PlayerData.hits.Add("-");
                PlayerData.times.Add($"{timer.Elapsed:mm\\:ss\\.ff}");
                timer.Reset();
            }

            // These update on every branch, intrusions included, so after revisiting index 2 the
            // next expected index is 3.
            prev = actual.indx;
            i++;
            expected = actual.indx + 1;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        timer.Start();
    }
}
