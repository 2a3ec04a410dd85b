/*
 * Holds one joint's settings as fields: its type, the connected body, anchors and axes, motion
 * modes for each linear and angular axis, and break force.
 */
using UnityEngine;
using System;

public class JointData {
	public Type JointType;
	public Rigidbody ConnectedBody;
	public Vector3 Anchor, Axis, ConnectedAnchor, SecondaryAxis;
	
	public ConfigurableJointMotion XMotion;
	public ConfigurableJointMotion YMotion;
	public ConfigurableJointMotion ZMotion; 
	public ConfigurableJointMotion AngularXMotion; 
	public ConfigurableJointMotion AngularYMotion;
	public ConfigurableJointMotion AngularZMotion;
	
	public float BreakForce;
}
