/*
 * Emits textured quad vertices through Unity's immediate-mode GL API to draw a laser. DrawHit
 * scatters randomly rotated quads at the beam's start point and, when hit is true, also at its end
 * point. DrawBeam lays a chain of overlapping quads from start to end and shifts each one sideways
 * to the beam by a chosen noise or wave function. Neither method calls GL.Begin or GL.End, so the
 * vertices go into whatever primitive the caller has opened, in groups of four that each form one
 * quad.
 */
using UnityEngine;
using System;

public class LaserRenderer
{

    /// <summary>
    /// Emits four quads around the start point, each spanning -width..width on both axes (side
    /// 2*width, so width 0.5 gives 1x1 quads) and turned by a whole-degree random angle. The
    /// texture coordinates cover only the u 0.5..1, v 0..0.5 quarter of the texture.
    /// </summary>
    public static void DrawHit(float width, float startX, float startY, float endX, float endY, bool hit, System.Random rand)
    {
        Vector2 startPoint = new Vector2(startX, startY);
        Vector2 endPoint = new Vector2(endX, endY);
        
        // The same four locals are reused by both loops.
        Vector2 v1, v2, v3, v4; //just to keep them from always reinstantiating

        
        for (int i = 0; i<4; i++)
        {
            // Next(0, 360) returns 0..359 because its upper bound is exclusive. The Euler rotation
            // about z turns the quad within the 2D plane.
            Quaternion startQuat = Quaternion.Euler(0, 0, rand.Next(0, 360));
            // The cast to Vector3 is needed because a Quaternion only multiplies a Vector3; z
            // stays 0 and is dropped on the cast back.
            v1 = startPoint + (Vector2)(startQuat * (Vector3)(new Vector2(-width, -width)));
            v2 = startPoint + (Vector2)(startQuat * (Vector3)(new Vector2(width, -width)));
            v3 = startPoint + (Vector2)(startQuat * (Vector3)(new Vector2(width, width)));
            v4 = startPoint + (Vector2)(startQuat * (Vector3)(new Vector2(-width, width)));

            GL.TexCoord2(1, 0); GL.Vertex3(v1.x, v1.y, 0);
            GL.TexCoord2(1, .5f); GL.Vertex3(v2.x, v2.y, 0);
            GL.TexCoord2(.5f, .5f); GL.Vertex3(v3.x, v3.y, 0);
            GL.TexCoord2(.5f, 0); GL.Vertex3(v4.x, v4.y, 0);
        }
        
        // The end-point burst is drawn only when the beam actually hit something.
        if (hit)
        {
            //draw a separate burst around the ending point, so we have a nice hitburst

            for (int i = 0; i < 4; i++)
            {
                Quaternion endQuat= Quaternion.Euler(0, 0, rand.Next(0, 360));
                v1 = endPoint + (Vector2)(endQuat * (Vector3)(new Vector2(-width, -width)));
                v2 = endPoint + (Vector2)(endQuat * (Vector3)(new Vector2(width, -width)));
                v3 = endPoint + (Vector2)(endQuat * (Vector3)(new Vector2(width, width)));
                v4 = endPoint + (Vector2)(endQuat * (Vector3)(new Vector2(-width, width)));

                GL.TexCoord2(1, 0); GL.Vertex3(v1.x, v1.y, 0);
                GL.TexCoord2(1, .5f); GL.Vertex3(v2.x, v2.y, 0);
                GL.TexCoord2(.5f, .5f); GL.Vertex3(v3.x, v3.y, 0);
                GL.TexCoord2(.5f, 0); GL.Vertex3(v4.x, v4.y, 0);
            }
        }
    }

    /// <summary>
    /// A cursor steps from startPoint toward endPoint by width/2 per quad, and each quad is shifted
    /// sideways to the beam by ampChange*noiseMagnitude. Example: beam length 3 and width 1 give
    /// cursor distances 0, 0.5, ... 2.5, which is 6 quads. A zero-length beam draws nothing because
    /// 0 &lt; 0 fails on the first test.
    /// </summary>
    public static void DrawBeam(float width, float startX, float startY, float endX, float endY, LaserNoiseType noiseType, float noiseOffset, float noiseSampleScale, float noiseMagnitude, float noiseSpeed)
    {
        Vector2 startPoint =new Vector2(startX, startY);
        Vector2 endPoint = new Vector2(endX, endY);

        Vector2 beamLine = endPoint - startPoint;
        // Atan2 gives the beam angle in radians, and the Euler call needs degrees. Example: a beam
        // of (0,5) gives 90°, so a sideways offset (0,a) rotates to (-a,0).
        float beamAngle = Mathf.Atan2(beamLine.y, beamLine.x);
        Quaternion qAngle = Quaternion.Euler(0, 0, beamAngle * Mathf.Rad2Deg);
        Vector2 cursor = Vector2.zero;

        Vector2 v1, v2, v3, v4; //just to keep them from always reinstantiating
        float ampChange;
        // Time runs at half the game clock and is sampled once per call, so every quad of one beam
        // shares a single time value while the pattern moves from frame to frame.
        float timeIndex = Time.time*.5f;
        // Squared lengths are compared, which gives the same ordering as the lengths themselves.
        while (cursor.sqrMagnitude < beamLine.sqrMagnitude)
        {
            //NOTE TO SELF
            //startpoint and endpoint already have height and width of the object accounted for

            //quat y is used instead of a y value


            ampChange = 0;

            // Any noise type without a case leaves ampChange at 0, which draws a straight beam.
            switch (noiseType)
            {
                case LaserNoiseType.RollingPerlin:
                    // PerlinNoise returns roughly 0..1, and subtracting 0.5 centres it on zero.
                    // Distance along the beam is the x sample and time is the y sample, so the
                    // shape changes in place.
                    ampChange = Mathf.PerlinNoise(cursor.magnitude * noiseSampleScale, (timeIndex + noiseOffset) * noiseSpeed) - .5f;
                    break;
                case LaserNoiseType.SlidingPerlin:
                    // Time is added to the distance here, so the same noise curve slides along the
                    // beam; y is fixed at 0.
                    ampChange = Mathf.PerlinNoise((cursor.magnitude + timeIndex * noiseSpeed) * noiseSampleScale + noiseOffset, 0) - .5f;
                    break;
                case LaserNoiseType.GrowingPerlin:
                    // The sample grows with the squared distance, so the wobble gets faster
                    // farther from the start. Example: distance 10 samples 1*scale and distance 20
                    // samples 4*scale.
                    ampChange = Mathf.PerlinNoise(cursor.sqrMagnitude * .01f * noiseSampleScale, (timeIndex + noiseOffset) * noiseSpeed) - .5f;
                    break;
                case LaserNoiseType.Coswave:
                    // Cos spans -1..1, while the Perlin cases span about -0.5..0.5, so the same
                    // noiseMagnitude gives this case about twice the swing.
                    ampChange = Mathf.Cos((cursor.magnitude + timeIndex * noiseSpeed) * noiseSampleScale + noiseOffset);
                    break;
                case LaserNoiseType.Sinwave:
                    ampChange = Mathf.Sin((cursor.magnitude + timeIndex * noiseSpeed) * noiseSampleScale + noiseOffset);
                    break;
                case LaserNoiseType.Bellwave:
                    ampChange = Mathf.Cos((cursor.magnitude + timeIndex * noiseSpeed) * noiseSampleScale + noiseOffset);
                    // This is the cosine wave flattened at ±0.5.
                    ampChange = Mathf.Clamp(ampChange, -.5f, .5f);
                    break;
            }


			//the offset of the quad's breakpoint
			Vector2 quatOffset = (qAngle * (Vector3)(new Vector2(0, (ampChange) * noiseMagnitude)));
		

			// The corners are not rotated by qAngle, so each quad stays axis-aligned whatever the
			// beam angle; only the offset and the cursor step follow the beam.
			v1 = startPoint + cursor + new Vector2 (-width, -width) + quatOffset;
			v2 = startPoint + cursor + new Vector2 (width, -width) + quatOffset;
			v3 = startPoint + cursor + new Vector2 (width, width) + quatOffset;
			v4 = startPoint + cursor + new Vector2 (-width, width) + quatOffset;


            //plop down a quad
			
            GL.TexCoord2(1,0); GL.Vertex3(v1.x, v1.y, 0);
			// Unlike DrawHit, each beam quad maps the whole texture.
			GL.TexCoord2(1,1); GL.Vertex3(v2.x, v2.y, 0);
			GL.TexCoord2(0,1); GL.Vertex3(v3.x, v3.y, 0);
			GL.TexCoord2(0,0); GL.Vertex3(v4.x, v4.y, 0);
            



			//---------------------


			Debug.DrawLine(v1, v2,Color.blue, Time.deltaTime);
			// The outline appears only in the editor's scene view and lasts one frame's worth of
			// time.
			Debug.DrawLine(v2, v3,Color.blue, Time.deltaTime);
			Debug.DrawLine(v3, v4,Color.blue, Time.deltaTime);
			Debug.DrawLine(v4, v1,Color.blue, Time.deltaTime);


			//move our drawing point down the line based on how much it should take to complete an ampchange
			Vector2 cursorMove = (qAngle * (Vector3)new Vector2(width / 2, 0));
		


            // A step of width/2 against a quad side of 2*width means each quad overlaps the next
            // by three quarters of its side.
            cursor += cursorMove;
			
        }
    }
}
