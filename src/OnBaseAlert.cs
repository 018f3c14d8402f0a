/// <summary>A base alert at tile (x, y) (CommandCenter.onAlert).</summary>
public delegate void OnBaseAlert(BaseAlertType alert, int x, int y);
