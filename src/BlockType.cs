/// <summary>
/// Three blocking modes valued zero to two: block with mask, no mask, or no block.
/// </summary>
public enum BlockType
{
    block_and_mask,
    no_mask,
    no_block
}
