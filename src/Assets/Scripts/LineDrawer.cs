/*
 * Turns mouse input into one drawn line and owns the test stopwatch that GameManager stops. Each
 * LateUpdate converts the pointer to world space. A press creates the line prefab only the first
 * time, so later strokes keep adding to the same Linea. A release stops feeding points.
 */
using System.Diagnostics;
using UnityEngine;

public class LineDrawer : MonoBehaviour
{
    [SerializeField] private bool canDraw = true;

    [SerializeField] private GameObject line;
    private GameObject lineaActual;

    public Stopwatch stopWatch = new Stopwatch();

    private bool isInstantiated;
    private Linea linea;
    [HideInInspector] private Vector3 pos;

    private void Start()
    {
        // The test time starts when the scene starts, not at the first stroke.
        stopWatch.Start();
    }

    private void LateUpdate()
    {
        pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if(Input.GetMouseButtonDown(0) && canDraw)
        {
            Vector3 spawnPos = Vector3.zero;

            if (!isInstantiated)
            {
                // Spawned at the origin, since Linea uses world coordinates directly for its
                // points and collider offset.
                lineaActual = Instantiate(line, spawnPos, transform.rotation);
                isInstantiated = true;
            }

            linea = lineaActual.GetComponent<Linea>();
        }

        if (Input.GetMouseButtonUp(0))
        {
            linea = null;
        }

        if (linea != null)
        {
            // Converting to Vector2 drops the z that ScreenToWorldPoint carries from the camera.
            Vector2 mousePos = pos;  
            linea.DrawLine(mousePos);
        }
    }

    public void SetDrawer(bool value)
    {
        canDraw = value;
    }

    /// <summary>
    /// Stopwatch.Start resumes from the elapsed time and has no effect if it is already running.
    /// </summary>
    public void StartStopWatch()
    {
        stopWatch.Start();
    }
}
