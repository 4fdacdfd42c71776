/*
 * Car obstacle type that uses BaseCar unchanged.
 */
using UnityEngine;

public class DashCar : BaseCar
{
}
