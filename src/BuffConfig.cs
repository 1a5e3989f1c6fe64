
/// <summary>
/// Holds a buff's id and description as properties, with getter methods returning the same values.
/// </summary>
public class BuffConfig
{
	public int buffId {set;get;}
	public string buffDesc {set;get;}
	
		//获取配置Id
	public int GetId()
	{
			return buffId ;
	}

    public string GetBuffDesc() {
      return buffDesc ;
    }
}
