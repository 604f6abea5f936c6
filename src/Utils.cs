/// <summary>
/// Shared enums; GameDifficulty is what the menu buttons store before loading the game.
/// </summary>
public enum GameDifficulty
{
    Easy,
    Medium,
    Hard
}
public enum PieceState
{
    White,
    Black
}
public enum PlayerPositionState
{
    None,
    StartingPosition,
    LeftPosition,
    RightPosition,
    MiddlePosition
}
public enum Side
{
    Left,
    Right
}
