using System;
using System.Collections.Generic;
using System.Drawing;

namespace alteLor.PhotoController
{
    /// <summary>
    /// Builds the palette from the picture itself with an octree: each level of the tree splits
    /// colours by one more bit of red, green and blue, and the deepest branches are merged into
    /// their parents until no more than maxColors leaves are left. The entry after the leaves is
    /// the transparent one.
    /// </summary>
    internal sealed class GIFOctreeQuantizer:GIFQuantizer
    {
        private sealed class Node
        {
            public Node[] Children=new Node[8];
            public bool Leaf;
            public int Count,Red,Green,Blue,Index;
        }

        private int maxColors;
        private int maxColorBits;
        private Node root;
        private List<Node>[] reducible;
        private int leafCount;

        public GIFOctreeQuantizer(int maxColors,int maxColorBits,Color transparencyColor)
        {
            this.maxColors=maxColors;
            this.maxColorBits=maxColorBits;
            this.transparencyColor=transparencyColor;
            // Marks that there is a transparent entry; Build gives it its place.
            this.transparentIndex=0;
        }

        protected override void Build(int[] pixels)
        {
            root=new Node();
            reducible=new List<Node>[maxColorBits];
            for(int i=0;i<maxColorBits;i++)
                reducible[i]=new List<Node>();
            leafCount=0;
            foreach(int argb in pixels)
            {
                if(IsTransparent(argb))
                    continue;
                Add(Color.FromArgb(argb));
                while(leafCount>maxColors)
                    Reduce();
            }

            List<Color> colors=new List<Color>();
            CollectLeaves(root,colors);
            transparentIndex=colors.Count;
            colors.Add(Color.FromArgb(0,0,0,0));
            palette=colors.ToArray();
        }

        protected override int IndexOf(Color color)
        {
            Node node=root;
            for(int level=0;!node.Leaf;level++)
                node=node.Children[ChildIndex(color,level)];
            return node.Index;
        }

        private int ChildIndex(Color color,int level)
        {
            int shift=7-level;
            return ((color.R>>shift)&1)<<2 | ((color.G>>shift)&1)<<1 | ((color.B>>shift)&1);
        }

        private void Add(Color color)
        {
            Node node=root;
            for(int level=0;!node.Leaf;level++)
            {
                int i=ChildIndex(color,level);
                if(node.Children[i]==null)
                {
                    Node child=new Node();
                    if(level+1==maxColorBits)
                    {
                        child.Leaf=true;
                        leafCount++;
                    }
                    else
                        reducible[level+1].Add(child);
                    node.Children[i]=child;
                }
                node=node.Children[i];
            }
            node.Count++;
            node.Red+=color.R;
            node.Green+=color.G;
            node.Blue+=color.B;
        }

        /// <summary>
        /// Merges the children of one of the deepest branches into it; their own children were
        /// merged before, so they are all leaves.
        /// </summary>
        private void Reduce()
        {
            int level=maxColorBits-1;
            while(level>0 && reducible[level].Count==0)
                level--;
            Node node;
            if(reducible[level].Count>0)
            {
                node=reducible[level][reducible[level].Count-1];
                reducible[level].RemoveAt(reducible[level].Count-1);
            }
            else
                node=root;
            for(int i=0;i<8;i++)
            {
                Node child=node.Children[i];
                if(child==null)
                    continue;
                node.Count+=child.Count;
                node.Red+=child.Red;
                node.Green+=child.Green;
                node.Blue+=child.Blue;
                node.Children[i]=null;
                leafCount--;
            }
            node.Leaf=true;
            leafCount++;
        }

        private void CollectLeaves(Node node,List<Color> colors)
        {
            if(node.Leaf)
            {
                node.Index=colors.Count;
                colors.Add(Color.FromArgb(node.Red/node.Count,node.Green/node.Count,node.Blue/node.Count));
                return;
            }
            foreach(Node child in node.Children)
            {
                if(child!=null)
                    CollectLeaves(child,colors);
            }
        }
    }
}
