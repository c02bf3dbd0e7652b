/*
 * Declares enums for AI movement states and three traffic density levels.
 */
using UnityEngine;

public enum AIState { run, stop, signalStop, approachingStation, approchingTrackchanger, inTrackchanger}

public enum AITraffic { Low, Medium, High}
