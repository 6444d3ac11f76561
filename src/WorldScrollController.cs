/*
 * Shows one page at a time by shifting a content rectangle left by whole page widths. Setup must
 * run first, so that NextScreen knows the last page and stops there.
 */
using UnityEngine;

/// <summary>
/// Pages the world map sideways, one world a page.
/// </summary>
public class WorldScrollController : MonoBehaviour {
  public RectTransform content;
  public float pageWidth = 1000;
  public int _currentPage;
  private int pageCount;

  public void Setup (int pageCount, int startPage) {
    this.pageCount = pageCount;
    ShowPage (startPage);
  }

  public void NextScreen () {
    ShowPage (Mathf.Min (_currentPage + 1, pageCount - 1));
  }

  void ShowPage (int page) {
    _currentPage = page;
    // Page 2 with a width of 1000 puts the content at x -2000.
    content.anchoredPosition = new Vector2 (-page * pageWidth, content.anchoredPosition.y);
  }
}
