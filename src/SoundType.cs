/// <summary>
/// Three audio categories, numbered 0 to 2 in declaration order.
/// </summary>
public enum SoundType
{
    bgSound,    //背景音乐
    gameSound,  //战斗音效
    dubSound,   //配音音效
}
