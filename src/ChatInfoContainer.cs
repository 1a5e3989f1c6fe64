/*
 * Holds chat messages in a public list; Add appends without any duplicate check.
 */
using System.Collections.Generic;
public class ChatInfoContainer
{
	public List<ChatInfo> chatInfoList = new List<ChatInfo>();
	public void Add(ChatInfo chat)
	{
		chatInfoList.Add(chat);
	}
}
