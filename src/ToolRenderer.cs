/*
 * Draws a held tool as up to seven layered images plus an optional detail image, an optional
 * overlay animation and a one-shot muzzle flare, all shifted by a recoil kick that shrinks as a
 * timer runs out. The setters load an image or build an animation and mark that layer as shown.
 * clear hides the parts and detail, drops the flare and resets both colors. Fire restarts the
 * flare and the recoil timer. draw, called with the owner's position and aim angle, applies
 * offset, flip and recoil, then issues GL quads for each visible layer.
 */
using UnityEngine;
public class ToolRenderer
{
	private Image detail;
	public Vector2 detailOffset;
	public Vector2 detailPivot;
	private Animation overlayFX;
	private Animation muzzleFlare;
	public float recoilDistance;
	private bool showDetail;
	private bool showOverlayFX;
	/// <summary>
	/// Indexed by a ToolPart value cast to int; partVisible below is a parallel array of the same
	/// length that decides which entries draw actually renders.
	/// </summary>
	public Image[] toolParts = new Image[7];
	private bool[] partVisible = new bool[7];
	public Vector2 offset = Vector2.zero;
	public Vector2 pivot = Vector2.zero;
	public Vector2 muzzle = Vector2.zero;
	public Vector2 ejector = Vector2.zero;
	/// <summary>
	/// The recoil offset in draw scales with one minus this timer's ratio clamped to 0..1, so the
	/// kick is largest right after reset and reaches zero when the timer is done.
	/// </summary>
	public Timer recoilTimer = new Timer(0.2);
	public Color detailColor = Color.white;
	public Color color = Color.white;
	public bool visible = true;

	public ToolRenderer()
	{
		for (int i = 0; i < this.toolParts.Length; i++)
		{
			this.toolParts[i] = new Image();
		}
		this.detail = new Image();
	}

	public void setToolPart(ToolPart part, string path)
	{
		this.toolParts[(int)part].path = path;
		// The image is marked unloaded before load is called, so the new path is read rather than
		// keeping the previous image.
		this.toolParts[(int)part].loaded = false;
		this.toolParts[(int)part].load(null);
		this.partVisible[(int)part] = true;
	}

	public void setDetail(string path)
	{
		this.detail.path = path;
		this.detail.loaded = false;
		this.detail.load(null);
		this.showDetail = true;
	}

	public void setOverlayFX(AnimationSheet sheet, float frameTime, int[] frames, bool stop)
	{
		this.overlayFX = new Animation(sheet, frameTime, frames, stop);
		this.showOverlayFX = true;
	}

	public void setMuzzleFlare(AnimationSheet sheet, float frameTime, int[] frames)
	{
		// The flare is built with stop set to true and alpha 0, so it stays invisible until Fire
		// raises the alpha and rewinds it.
		this.muzzleFlare = new Animation(sheet, frameTime, frames, true);
		this.muzzleFlare.alpha = 0f;
	}

	public void Fire()
	{
		if (this.muzzleFlare != null)
		{
			this.muzzleFlare.alpha = 1f;
			this.muzzleFlare.rewind();
		}
		// Recoil restarts only when SetRecoil has set a positive distance; with distance 0 the
		// offset stays zero anyway.
		if (this.recoilDistance > 0f)
		{
			this.recoilTimer.reset();
		}
	}

	public void clear()
	{
		for (int i = 0; i < this.partVisible.Length; i++)
		{
			// Parts are pointed at "invisible" and marked unloaded but not reloaded; clearing
			// partVisible is what stops draw from rendering them. The overlay animation object is
			// kept, but showOverlayFX is cleared.
			this.toolParts[i].path = "invisible";
			this.toolParts[i].loaded = false;
			this.partVisible[i] = false;
		}
		this.color = Color.white;
		this.detailColor = Color.white;
		this.showDetail = false;
		this.showOverlayFX = false;
		this.muzzleFlare = null;
	}

	public void SetRecoil(float distance, float duration)
	{
		this.recoilDistance = distance;
		this.recoilTimer.set(duration);
		// forceDone makes the ratio start at its end, so no kick appears until Fire resets the
		// timer.
		this.recoilTimer.forceDone();
	}

	/// <summary>
	/// Returns true as soon as any part is flagged visible, and false once clear has run or before
	/// any setToolPart call.
	/// </summary>
	public bool IsPartVisible()
	{
		for (int i = 0; i < this.partVisible.Length; i++)
		{
			if (this.partVisible[i])
			{
				return true;
			}
		}
		return false;
	}

	public void draw(float x, float y, float rotation, bool flip)
	{
		if (!this.visible)
		{
			return;
		}
		if (flip)
		{
			// When flipped, the angle is taken from the mirrored direction, so the later recoil
			// trig and all draw calls use the shifted rotation.
			rotation -= 180f;
		}
		float offsetX = this.offset.x;
		float offsetY = this.offset.y;
		// Worked example: recoilDistance 0.2 at rotation 0 just after Fire (ratio 0) gives recoilX
		// = -0.2 and recoilY = 0; at ratio 0.5 recoilX is -0.1; once the timer is done both are 0.
		// Abs(rotation) discards the angle's sign, which the checks below compensate for.
		float recoilX = -this.recoilDistance * Mathf.Cos(Mathf.Deg2Rad * Mathf.Abs(rotation)) * (1f - Mathf.Clamp(this.recoilTimer.ratio(), 0f, 1f));
		float recoilY = this.recoilDistance * Mathf.Sin(Mathf.Deg2Rad * Mathf.Abs(rotation)) * (1f - Mathf.Clamp(this.recoilTimer.ratio(), 0f, 1f));
		if (flip)
		{
			offsetX = -offsetX;
			recoilX = -recoilX;
			recoilY = -recoilY;
		}
		// Because Abs dropped the sign, recoilY is negated for angles strictly between 0 and 90
		// degrees.
		if (rotation > 0f && rotation < 90f)
		{
			recoilY = -recoilY;
		}
		for (int i = 0; i < this.toolParts.Length; i++)
		{
			if (this.partVisible[i])
			{
				// Each visible part gets its own GL quad batch with the main color, and the recoil
				// offset is applied to parts only.
				GL.Begin(GL.QUADS);
				GL.Color(this.color);
				this.toolParts[i].draw(x + offsetX + recoilX, y + offsetY + recoilY, this.pivot.x, this.pivot.y, rotation, flip, false);
				GL.End();
			}
		}
		if (this.showDetail)
		{
			// The detail is drawn without recoil. The GL color is switched only when it differs
			// from the main color, and it is restored afterwards so the overlay and later draws
			// are not tinted.
			if (this.detailColor != this.color)
			{
				GL.Color(this.detailColor);
			}
			// detailPivot is relative to the tool's own pivot, so the two are summed.
			Vector2 combinedPivot = this.detailPivot + this.pivot;
			GL.Begin(GL.QUADS);
			this.detail.draw(x + offsetX, y + offsetY, combinedPivot.x, combinedPivot.y, rotation, flip, false);
			GL.End();
			if (this.detailColor != this.color)
			{
				GL.Color(this.color);
			}
		}
		if (this.showOverlayFX && this.overlayFX != null)
		{
			this.overlayFX.update();
			// Half the sheet size in world units is the pixel size divided by gc.system.scale and
			// halved; for example, a 92 by 32 sheet at a scale of 32 gives (1.4375, 0.5). The
			// negated sum with the tool pivot becomes the overlay pivot.
			Vector2 halfSheet = new Vector2(this.overlayFX.sheet.width / gc.system.scale * 0.5f, this.overlayFX.sheet.height / gc.system.scale * 0.5f);
			this.overlayFX.pivot = -(this.pivot + halfSheet);
			this.overlayFX.angle = rotation;
			this.overlayFX.flipX = flip;
			this.overlayFX.draw(x + offsetX, y + offsetY, this.color);
		}
		// The flare is updated and drawn only while loopCount is 0, so it shows for one pass after
		// each Fire rewind.
		if (this.muzzleFlare != null && this.muzzleFlare.loopCount == 0)
		{
			this.muzzleFlare.update();
			this.muzzleFlare.pivot = -this.muzzle;
			this.muzzleFlare.angle = rotation;
			this.muzzleFlare.flipX = flip;
			this.muzzleFlare.draw(x + offsetX, y + offsetY, Color.white);
		}
	}
}
