using UnityEngine;

/// <summary>
/// Este objeto nos sirve para poder establecer un estado modificando sus propiedades en el editor (como por ejemplo su velocidad de pelota y durata cada etapa de cada estado
/// </summary>
public class StateObject : ScriptableObject
{
    /// <summary>
    /// Duration is in seconds; ballSpeed is in units per second and goes to Ball.SetSpeed.
    /// </summary>
    public float duration, ballSpeed;
}
