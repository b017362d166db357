/*
 * Three error-reporting modes, 0 to 2, choosing between logging and popup boxes.
 */
using UnityEngine;


public enum TCWMODE
{
	WIN = 0,	// 除了写日志还会弹出错误提示框
	LOG = 1,	// 直写日志，不弹出错误提示框
	AUTO_WIN2LOG = 2,	// 如果写日志仍然没有成功（100%失败），则高速由写日志失败转为直接弹框提示
	WINDOW = WIN,
}
