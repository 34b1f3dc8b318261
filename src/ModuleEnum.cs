/// <summary>
/// Module type enum used for music mapping, plus a delegate for slot callbacks.
/// </summary>
public enum modEnum {  Speed, Weight, Height, Jump }
public delegate void OnSlot(bool slotted, Module[] modules);
