/// <summary>
/// Delegate receiving an int and a guiController.TYPEOFVAL, returning nothing.
/// </summary>
public delegate void updateValsDelegate(int val, guiController.TYPEOFVAL tVal);
