// Stand-in for Vectrosity's Vector (a line-drawing add-on of the Unity engine): it draws nothing, so setting its
// camera does nothing.
public static class Vector
{
    public static void SetCamera( bool useOrthographicCamera ) { }
}
