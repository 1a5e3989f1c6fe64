using UnityEngine;

public class NetCommand
{
	/// <summary>
	/// Stays 0 unless a subclass sets it; GetCommandCode returns it unchanged.
	/// </summary>
	protected short  code_ = 0;

	protected JsonValue fieldMap_ = new JsonValue();

	public int spanTime {get;set;}

	/// <summary>
	/// 设置需要发送的信息
	/// </summary>
	/// <param name="fields">Fields.</param>
	public void SetField(JsonValue fields)
	{
		// Replaces the whole map, so fields added earlier through AddField are dropped; call this
		// before any AddField.
		fieldMap_ = fields;
	}
	/// <summary>
	/// 向协议中添加一个字段
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void AddField(string key,int value)
	{
		// All AddField overloads write into the current fieldMap_, whichever object SetField last
		// assigned.
		fieldMap_.Add(key,value);
	}
	/// <summary>
	/// 向协议中添加一个字段
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void AddField(string key,long value)
	{
		fieldMap_.Add(key,value);
	}
	/// <summary>
	/// 向协议中添加一个字段
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void AddField(string key,string value)
	{
		fieldMap_.Add(key,value);
	}
	/// <summary>
	/// 向协议中添加一个字段
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void AddField(string key,JsonValue value)
	{
		fieldMap_.Add(key,value);
	}
	/// <summary>
	/// 返回协议Code
	/// </summary>
	/// <returns>code.</returns>
	public short GetCommandCode()
	{
		return code_;
	}
	/// <summary>
	/// 得到网络回包时触发该事件，并加入事件队列
	/// </summary>
	/// <param name="recvStr">Received string.</param>
	public virtual void Response(string recvStr)
	{
	}
}
