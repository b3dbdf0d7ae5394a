/*
 * The board of blocks, GameValue.BBTAN_BLOCK_COUNT_X columns by BBTAN_BLOCK_COUNT_Y rows. Blocks
 * are made from m_prefabBlock as children, m_blockSize apart, and reused per cell.
 */
using UnityEngine;

public class BlockList : MonoBehaviour {

	public GameObject m_prefabBlock;
	public float m_blockSize = 100f;
	public GameObject m_effectDepthTop;
	public GameObject effectDepthTop { get { return m_effectDepthTop; } }

	private BlockBox[,] m_blocks = new BlockBox[GameValue.BBTAN_BLOCK_COUNT_X, GameValue.BBTAN_BLOCK_COUNT_Y];

	public BlockBox GetBlock(int x, int y) {
		return m_blocks[x, y];
	}

	public BlockBox SetBlock(int x, int y, int duration) {
		if (m_blocks[x, y] == null) {
			GameObject go = NGUITools.AddChild(gameObject, m_prefabBlock);
			go.name = string.Format("Block_{0}_{1}", x, y);
			go.transform.localPosition = new Vector3(x * m_blockSize, y * m_blockSize);
			m_blocks[x, y] = go.GetComponent<BlockBox>();
		}
		m_blocks[x, y].Init(x, y, duration);
		return m_blocks[x, y];
	}

	/// <summary>
	/// Lowers the block at (x, y), if any can be discounted, by percent of its count rounded up:
	/// 50 percent of 5 takes 3, and 100 percent removes it.
	/// </summary>
	public void SetBlockDiscountPercent(int x, int y, int percent, bool byBall) {
		BlockBox block = m_blocks[x, y];
		if (block == null || block.IsEnableDiscount() == false) return;
		block.Discount(Mathf.CeilToInt(block.duration * percent / 100f), byBall);
	}
}
