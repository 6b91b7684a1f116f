/*
 * Tags a method, at most once and not inherited, with a route string.
 */
using System;
[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
public class RequestHandlerAttribute : Attribute
{
	public string m_route;
	
	public RequestHandlerAttribute(string route)
	{
		this.m_route = route;
	}
}
