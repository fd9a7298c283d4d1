/*
 * Thirteen position colors, with None at 0 and Undefined at 1, so the named colors run from Blue
 * at 2 to Brown at 12.
 */
namespace Games.RalraNex
{
    public enum PositionColor
    {
        None,
        Undefined, 
        Blue,      
        Green,     
        Red,       
        Yellow,    
        Magenta,   
        Gray,      
        Black,     
        Cyan,      
        Purple,    
        Orange,    
        Brown     
    }

}
