/*
 * MapModel type for obstacles, with no added behaviour.
 */
using UnityEngine;
using Dralavel;

public class ObstacleModel : MapModel
{

}
