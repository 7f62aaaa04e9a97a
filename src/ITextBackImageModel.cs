using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 文字特效背景（底座）接口类
    /// </summary>
    public interface ITextBackImageModel : ICloneable
    {
        /// <summary>
        /// 文字特效背景（底座）名称
        /// </summary>
        string name { get; set; }

        /// <summary>
        /// 文字特效背景（底座）资源地址
        /// </summary>
        string path { get; set; }

        /// <summary>
        /// 文字特效背景（底座）缩略图资源地址
        /// </summary>
        string thumbnailPath { get; set; }

        /// <summary>
        /// 文字特效背景（底座）类别
        /// </summary>
        ItemTextBackImageCategory category { get; set; }

        /// <summary>
        /// 文字特效背景（底座）图片类别
        /// </summary>
        ItemTextBackImageType backType { get; set; }

        /// <summary>
        /// 上内边距
        /// </summary>
        float padding_top { get; set; }

        /// <summary>
        /// 下内边距
        /// </summary>
        float padding_bottom { get; set; }

        /// <summary>
        /// 左内边距
        /// </summary>
        float padding_left { get; set; }

        /// <summary>
        /// 右内边距
        /// </summary>
        float padding_right { get; set; }

        /// <summary>
        /// 背景图片约束最小高
        /// </summary>
        float min_height { get; set; }

        /// <summary>
        /// 背景图片约束最小宽
        /// </summary>
        float min_width { get; set; }

        /// <summary>
        /// 缩放比例
        /// </summary>
        float scale { get; set; }
    }
}
