public enum SAVETYPE
{
    /// <summary>
    /// file is 0, so a save target that was never set reads as file.
    /// </summary>
    file,web,
    // The local save is the file save.
    local = file
}
