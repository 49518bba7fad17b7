/*
 * Holds the shared input and sprite declarations. InputFlag gives each input kind its own bit so
 * that handlers can OR them into a mask; for example, MOVE | TAP = 8192 + 64 = 8256, and ALL sets
 * all 16 low bits. TAG_RESPONSE and TAG_VALIDATION hold tag-check results and string constants,
 * and IRagePixel lists the sprite operations.
 */
using UnityEngine;

public enum InputFlag
{
	NONE = 0,
	SELECT = 1 << 0,
	UP = 1 << 1,
	DOWN = 1 << 2,
	LEFT = 1 << 3,
	RIGHT = 1 << 4,
	PAUSE = 1 << 5,
	TAP = 1 << 6,
	HOLD = 1 << 7,
	RELEASE = 1 << 8,
	DRAG_BEGIN = 1 << 9,
	DRAG_UPDATE = 1 << 10,
	DRAG_END = 1 << 11,
	SWIPE = 1 << 12,
	MOVE = 1 << 13,
	MOUSE_DOWN = 1 << 14,
	BACK = 1 << 15,
	ALL = 0xFFFF
}

public enum TAG_RESPONSE
{
	VALID,
	VALID_END,
	INVALID
}

public struct TAG_VALIDATION
{
	public const string STANDARD = "CheckTagString";
	public const string PARAMETERIZED = "CheckTagStringWithParameters";
	public const string TOKEN = "CheckTagToken";
}

public interface IRagePixel {
	
	void SetSprite(string name);
	void SetSprite(string name, int frameIndex);
	void PlayAnimation();
	void PlayAnimation(bool forceRestart);
	void PlayNamedAnimation(string name);
	void PlayNamedAnimation(string name, bool forceRestart);
	void PlayNamedAnimation(string name, bool forceRestart, float delayFirstFrame);
	bool isPlaying();
	void StopAnimation();

	void SetSize(int width, int height);
	Rect GetRect();

	void SetHorizontalFlip(bool value);
	void SetVerticalFlip(bool value);
	void SetTintColor(Color color);
}
