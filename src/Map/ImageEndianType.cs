/// <summary>
/// Which of the map's images MapStruct.CheckImageData checks (its case 4 is the ground's control map).
/// </summary>
public enum ImageEndianType
{
    GroundLayer0 = 0,
    GroundLayer1 = 1,
    GroundLayer2 = 2,
    GroundLayer3 = 3,
    MapImage = 5,
}
