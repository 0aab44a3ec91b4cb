/// <summary>
/// Text button (a label on a sliced sprite); it behaves as a basic_button.
/// </summary>
public class button_text : basic_button
{
}
