namespace WorldMapEditorPlugin
{
  /// <summary>
  /// What a click on the map does: select and drag points, or add a point.
  /// </summary>
  public enum MouseMapMode
  {
    MouseSelect,
    MouseAdd
  }
}
