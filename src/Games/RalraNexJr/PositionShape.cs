/*
 * Five monster shapes follow None at 0, valued 1 to 5 in listed order.
 */
namespace Games.RalraNexJr
{
    public enum PositionShape
    {
        None, 
        monster_barry,     
        monster_bernard,  
        monster_brian,    
        monster_colin_white,
        monster_dave        
    }
}
