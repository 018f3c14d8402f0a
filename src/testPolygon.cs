/*
 * Builds a seeded 40-point polygon in a 300 by 100 rectangle and flattens the downward-facing
 * vertices in its second half to one height. It draws the polygon as gizmos, logs the depth of a
 * clicked point, and rebuilds it when R is released.
 */
using System;
using UnityEngine;

public class testPolygon : MonoBehaviour {

    System.Random random;
    public int seed = 321312321;
    Polygon polygon;

    void Start() {
        // The generator is seeded once here; pressing R calls GeneratePolygon again on the same
        // generator, so each rebuild gives a new shape.
        random = new System.Random(seed);

        GeneratePolygon();
    }

    void GeneratePolygon() {
        int pointCount = 40;
        polygon = new Polygon(pointCount, new Rect(0, 0, 300, 100), random, 0.5, 0.75, 5, 10);

        float maxHeight = float.MaxValue;
        // Looks at vertices 20 to 38; vertex 39 is left out by the loop bound.
        for(int i = pointCount / 2; i < pointCount-1; i++) {
            // Among those vertices whose normal points down, it finds the smallest y.
            if(polygon.normals[i].y < 0) {
                if(polygon.verts[i].y < maxHeight) {
                    maxHeight = polygon.verts[i].y;
                }
            }
        }
        for(int i = pointCount / 2; i < pointCount - 1; i++) {
            if(polygon.normals[i].y < 0) {
                // Each of those vertices then moves to that y and gets a normal pointing straight
                // down, which gives one flat edge.
                polygon.verts[i].y = maxHeight;
                polygon.normals[i] = new Vector2(0, -1);
            }
        }
    }

    void OnDrawGizmos() {
        if(polygon != null) {
            polygon.OnGizmoDraw();
        }
    }

    void Update() {
        if(Input.GetMouseButtonDown(0)) {
            // Needs a Camera on the same GameObject to turn the mouse position into a world point.
            Vector2 worldPoint = (Vector2)GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
            Debug.Log(polygon.GetPointDepth(worldPoint));
        }

        if(Input.GetKeyUp(KeyCode.R)) {
            GeneratePolygon();
        }
    }

}
