namespace Dralavel
{
    /// <summary>
    /// Camera actions, in the order CameraAction sorts its functions.
    /// </summary>
    public enum CameraFunctionType
    {
        SHAKE,
        ZOOM_IN,
        ZOOM_OUT
    }
}
